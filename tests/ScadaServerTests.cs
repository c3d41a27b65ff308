/*
 * Exercises the scadaserver service one operation at a time. Each test inserts its own stations,
 * sensors, readings and areas straight into the database through WorkflowData, calls the service
 * over HTTP and checks the JSON it answers, often reading the database again to see what a write
 * changed. Names, numbers and IDs come from Unique and the shared Ids random source, so rows from
 * other tests or earlier runs do not match the filters. Many checks therefore pick their own row
 * out of a list rather than counting the whole list. GetAs sends the cookie that Grant returns, so
 * lists limited to a user's granted sensors can be read, and Readings writes into day tables named
 * after each reading's date, which the history operations read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityInterface.Stubs;
using MELRIMEX;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 072_CityServerSCADAServer at rest/services/scadaserver.svc, a test a job purpose, on stations, sensors,
    /// readings and areas each test puts in the database stand-in (the scada connection's tables).
    /// </summary>
    [TestFixture]
    public class ScadaServerTests
    {
        /// <summary>
        /// The path ends with a slash, so every operation name below is appended without one.
        /// </summary>
        private const string Service = "/rest/services/scadaserver.svc/";
        /// <summary>
        /// Seeded from a new GUID's hash, so each run draws different sensor IDs, user numbers and
        /// far-off test dates. The ranges used with it give nine-digit sensor IDs and six-digit
        /// user and group numbers that are not expected to exist already.
        /// </summary>
        private static readonly Random Ids = new Random(Guid.NewGuid().GetHashCode());

        private static JToken Get(string operation)
        {
            // Every answer is parsed as JSON, so even a refusal must come back as a JSON body for
            // a test to read its statusCode.
            return JToken.Parse(Site.Get(Service + operation));
        }

        private static JToken Post(string operation, string body, string contentType = "application/json")
        {
            // Defaults to application/json. Tests that post forms pass
            // application/x-www-form-urlencoded, and several pass text/plain with a JSON or
            // form-encoded body, which the service must still accept for those tests to pass.
            return JToken.Parse(Site.Post(Service + operation, body, contentType));
        }

        /// <summary>
        /// The cookie of a new signed-in user whose group is granted the sensors: where the monitoring lists are limited
        /// to the user's grants (the table FLOW_SENSOR_ROLE, which 062's OMS makes, is there), the tests read them as him.
        /// </summary>
        private static string Grant(params string[] sensors)
        {
            // The token is a new GUID without dashes. It is stored on the user row and sent back
            // in the cookie, which ties later requests to this user.
            string token = Guid.NewGuid().ToString("N");
            // The insert and SCOPE_IDENTITY run in one batch, so the identity read belongs to the
            // row just inserted. SCOPE_IDENTITY comes back as a decimal, hence Convert.ToInt32.
            int group = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_GROUPS (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", Unique("组")));
            // The user is created with 状态 正常 and the token; users of any other state are not tried
            // here.
            int user = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_USERS (名称, token, 状态) VALUES (@p0, @p1, '正常'); SELECT SCOPE_IDENTITY()", Unique("用户"), token));
            // Grants below go to the group, not the user, so the user sees the sensors only
            // through this FLOW_USER_ROLE link.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, group);
            // The sysobjects lookup lets the helper run on a database without FLOW_SENSOR_ROLE.
            // The user, group and cookie are still made, only without sensor grants.
            if (Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM sysobjects WHERE name = 'FLOW_SENSOR_ROLE'")) > 0)
                foreach (string sensor in sensors)
                    WorkflowData.Execute("INSERT INTO FLOW_SENSOR_ROLE (SensorID, 机构ID) VALUES (@p0, @p1)", sensor, group);
            // The return value is a complete Cookie header value, used as is by GetAs and by the
            // gzip requests.
            return "token_5=" + token;
        }

        private static string GetAsText(string cookie, string operation)
        {
            // Compact serialization with the quotes trimmed makes a JSON string "20" and a number
            // 20 both read as 20, so checks on this helper do not depend on which form the
            // operation answers.
            return GetAs(cookie, operation).ToString(Newtonsoft.Json.Formatting.None).Trim('"');
        }

        private static JToken GetAs(string cookie, string operation)
        {
            // Each call builds its own request and sets the Cookie header directly, without a
            // CookieContainer, so nothing the server sets is carried into later calls.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Service + operation);
            request.Headers[System.Net.HttpRequestHeader.Cookie] = cookie;
            try
            {
                using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                    return JToken.Parse(Site.Read(response));
            }
            catch (System.Net.WebException ex) when (ex.Response != null)
            {
                // A WebException that carries a response, meaning an error status, still has its
                // body parsed, so refusals come back as JSON just like successes. One without a
                // response, such as a refused connection, is not caught and fails the test.
                return JToken.Parse(Site.Read((System.Net.HttpWebResponse)ex.Response));
            }
        }

        private static string E(string value)
        {
            // Needed for every query value holding Chinese names, JSON, commas or a space between
            // date and time, which would otherwise break the query string.
            return Uri.EscapeDataString(value);
        }

        private static string Unique(string prefix)
        {
            // The prefix plus the first eight hex digits of a new GUID, for example 站 followed by
            // eight characters.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string Today(string time)
        {
            // Today's date as yyyy-MM-dd, a space, then the time given; Readings later picks the
            // day table from this same string.
            return DateTime.Today.ToString("yyyy-MM-dd") + " " + time;
        }

        private static int Station(string name, string typeName, string area = null, string number = null, int division = 0)
        {
            // The type is looked up by name and inserted only when Scalar finds no row and answers
            // null. Fixed names such as 水厂 are therefore shared with other tests, while a Unique
            // type name gives a type that only the calling test uses.
            object type = WorkflowData.Scalar("SELECT ID FROM StationType WHERE Name = @p0", typeName)
                ?? WorkflowData.Scalar("INSERT INTO StationType (Name) VALUES (@p0); SELECT SCOPE_IDENTITY()", typeName);
            // New stations get coordinates 1.5, 2.5 and are not disabled. The station number is a
            // fresh Unique value and the area an empty string unless given, and division 0 is
            // stored as a NULL DivisionID. The new ID comes from SCOPE_IDENTITY in the same batch.
            return Convert.ToInt32(WorkflowData.Scalar("INSERT INTO Station (Name, StationNO, StationTypeID, X, Y, areaName, DivisionID, 是否停用) VALUES (@p0, @p1, @p2, 1.5, 2.5, @p3, @p4, 0); SELECT SCOPE_IDENTITY()",
                name, number ?? Unique("N"), Convert.ToInt32(type), area ?? "", division == 0 ? null : division.ToString()));
        }

        /// <summary>A sensor of the station (its type by name), with its limits and its value now when given.</summary>
        private static string Sensor(int station, string typeName, double? value, double? up = null, double? low = null, string name = null)
        {
            // New sensor types are always created with the unit MPa, whatever their name.
            object type = WorkflowData.Scalar("SELECT ID FROM SensorType WHERE Name = @p0", typeName)
                ?? WorkflowData.Scalar("INSERT INTO SensorType (Name, Unit) VALUES (@p0, 'MPa'); SELECT SCOPE_IDENTITY()", typeName);
            // A random nine-digit number kept as a string. It goes into Sensor as given and into
            // SensorRealTime parsed back to an int, so it has to stay numeric.
            string id = Ids.Next(100000000, 900000000).ToString();
            WorkflowData.Execute("INSERT INTO Sensor (ID, Name, StationID, SensorTypeID, Uplimit, Lowlimit, 是否停用) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0)",
                id, name ?? typeName, station, Convert.ToInt32(type), up, low);
            // With no value, no SensorRealTime row is written, so such a sensor has no current
            // reading at all.
            if (value != null)
                WorkflowData.Execute("INSERT INTO SensorRealTime (SensorID, LastTime, LastValue) VALUES (@p0, @p1, @p2)", int.Parse(id), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), value);
            return id;
        }

        /// <summary>Readings in the SCADA's day table HISyyyyMMdd of their day.</summary>
        private static void Readings(string sensor, params (string time, double value)[] rows)
        {
            foreach (var r in rows)
            {
                // Each reading goes into the table of its own day, named HIS plus yyyyMMdd, so
                // readings on both sides of midnight land in two tables. The day is parsed from
                // the same string that is stored in PT.
                string table = "HIS" + DateTime.Parse(r.time).ToString("yyyyMMdd");
                // A table name cannot be a parameter, so it is built into the text from the
                // formatted date alone. Day tables are created on first use and never dropped,
                // which is why tests that need empty tables draw random far-off dates.
                WorkflowData.Execute("CREATE TABLE IF NOT EXISTS " + table + " (SensorID nvarchar(50), PT datetime, PV float)");
                WorkflowData.Execute("INSERT INTO " + table + " (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", sensor, r.time, r.value);
            }
        }

        private static int MeteringArea(string name, string level = "一级", string code = null)
        {
            // Creates the area through the service rather than in the database, with 10 users and
            // a target leakage of 12. Later checks build on that 12: a target leakage of 120 on a
            // supply of 1000, or a target rate of 12.
            JToken added = Get("AddMeteringArea?creator=tester&areaCode=" + (code ?? Unique("C")) + "&areaName=" + E(name) + "&parentId=&geometry=&userCount=10&meterBrand=&transType=&departName=&targetLeakage=12&level=" + E(level));
            // On failure, errMsg becomes the assertion message. On success, info holds the new
            // area's ID.
            Assert.That((string)added["statusCode"], Is.EqualTo("0000"), (string)added["errMsg"]);
            return (int)added["info"];
        }

        [Test]
        public void StationsAreReadByTheirNumbersWithTheirSensorsAndReadings()
        {
            string number = Unique("S");
            // The number is unique, so Single() below proves the lookup returns this station
            // alone. The current value 0.62 lies above the upper limit 0.5 (lower 0.2), and 2 is
            // the alarm code expected for that case.
            string sensor = Sensor(Station(Unique("站"), "加压泵站", number: number), "出口压力", 0.62, 0.5, 0.2);
            // Two readings at 01:00 and 02:00 in today's table. History over the whole day with
            // dilute=1 must return both, in time order.
            Readings(sensor, (Today("01:00:00"), 0.3), (Today("02:00:00"), 0.4));

            JToken station = Get("realtimeData?f=json&scadaCodes=" + number).Single();
            Assert.That((double)station["attributes"][0]["value"], Is.EqualTo(0.62));
            Assert.That((int)station["attributes"][0]["alarm"], Is.EqualTo(2));
            // Limits come back as strings, so the upper limit 0.5 reads as "0.5".
            Assert.That((string)Get("scadaAttributes?f=json&scadaCode=" + number)[0]["uplimit"], Is.EqualTo("0.5"));
            JToken history = Get("historyData?f=json&scadaCodes=" + number + "&attNames=" + E("出口压力") + "&startTime=" + E(Today("00:00:00")) + "&endTime=" + E(Today("23:59:59")) + "&dilute=1").Single();
            Assert.That(history["attributes"][0]["values"].Select(v => (double)v["value"]), Is.EqualTo(new[] { 0.3, 0.4 }));

            // An empty code list gets 1001 and a number no station has gets 1003, both inside a
            // normal JSON answer.
            Assert.That((string)Get("realtimeData?f=json&scadaCodes=")["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)Get("scadaAttributes?f=json&scadaCode=" + Unique("S"))["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void StationsAndSensorsAreAddedEditedAndDeleted()
        {
            string name = Unique("站");
            JToken added = Get("InsertStation?divisionID=&stationTypeID=&stationNo=" + Unique("N") + "&stationName=" + E(name) + "&address=&x=1&y=2");
            // The new station's ID is the first item of getMe. The same name is then refused with
            // 1004 even without a station number, so the check is on the name.
            int station = (int)added["getMe"][0];
            Assert.That((string)Get("InsertStation?divisionID=&stationTypeID=&stationNo=&stationName=" + E(name) + "&address=&x=1&y=2")["say"]["statusCode"], Is.EqualTo("1004"));

            string sensor = Ids.Next(100000000, 900000000).ToString();
            // The caller chooses the sensor ID. The first insert succeeds, the same ID again gets
            // 1004, and station 999999, taken to be unused, gets 1003.
            Assert.That((string)Get("InsertSensor?sensorID=" + sensor + "&sensorName=" + E("压力") + "&shortName=p&stationID=" + station + "&typeID=")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("InsertSensor?sensorID=" + sensor + "&sensorName=" + E("压力") + "&shortName=p&stationID=" + station + "&typeID=")["say"]["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)Get("InsertSensor?sensorID=" + Ids.Next() + "&sensorName=x&shortName=&stationID=999999&typeID=")["say"]["statusCode"], Is.EqualTo("1003"));
            // XY "3,4" sets the sensor's coordinates, checked by reading X back as 3.
            Assert.That((string)Get("EditSensor?sensorID=" + sensor + "&sensorName=" + E("进口压力") + "&shortName=&stationID=&typeID=&XY=3,4")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT X FROM Sensor WHERE ID = @p0", sensor)), Is.EqualTo(3));
            Assert.That((string)Get("EditStation?stationID=" + station + "&divisionID=&stationTypeID=&stationNo=&stationName=" + E(name + "b") + "&address=&x=5&y=6")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT Name FROM Station WHERE ID = @p0", station), Is.EqualTo(name + "b"));

            // Deleting the station also removes its sensors, seen by the sensor's row count going
            // to 0. A second delete of the same station is refused with 1003.
            Assert.That((string)Get("DeleteStation?stationID=" + station)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM Sensor WHERE ID = @p0", sensor)), Is.EqualTo(0));
            Assert.That((string)Get("DeleteStation?stationID=" + station)["say"]["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void RealTimeListsAreFilteredByClassAndTheDayIsAnalysed()
        {
            // The division is inserted directly. It is the filter that keeps this station apart
            // from other stations of the shared 水厂 type.
            int division = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO StationDivision (NAME) VALUES (@p0); SELECT SCOPE_IDENTITY()", Unique("区划")));
            // Current value 0.9 over the upper limit 0.8, expected to give alarmID 2 in the
            // real-time list.
            string sensor = Sensor(Station(Unique("站"), "水厂", division: division), "出厂压力", 0.9, 0.8);
            // Today's 1, 3 and 5 and yesterday's 2 feed the analysis. Today's maximum is 5 and
            // minimum 1, today's mean is (1 + 3 + 5) / 3 = 3, and the previous day's mean is 2.
            Readings(sensor, (Today("01:00:00"), 1), (Today("02:00:00"), 3), (Today("03:00:00"), 5));
            Readings(sensor, (DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + " 01:00:00", 2));

            // With only the division flag set, the class tree must list this division among its
            // ids.
            JToken tree = Get("GetStationClass?divisionFlag=true&stationTypeFlag=true&deptFlag=false&attentionFlag=false&sensorTypeFlag=false&dataKindFlag=false&userID=0");
            Assert.That(tree["division"].Select(d => (string)d["id"]), Does.Contain(division.ToString()));
            Assert.That(Get("GetStationDivision?divisions=" + division).Select(d => (string)d["stationDivisionID"]), Is.EqualTo(new[] { division.ToString() }));
            Assert.That(Get("GetStationListByDivisionID?stationDivisionIDs=" + division).Count(), Is.EqualTo(1));
            JToken station = Get("GetScadaRealTime?divisionIds=" + division + "&stationIDs=&deptIds=&userID=&dataKindIds=&sensorTypeIds=&stationTypeIds=")["getMe"].Single();
            Assert.That((string)station["sensorItems"][0]["alarm"]["alarmID"], Is.EqualTo("2"));
            JToken analysis = Get("GetScadaSensorAnalysis?divisionIds=" + division + "&stationIDs=&deptIds=&userID=&dataKindIds=&sensorTypeIds=&analysisDate=" + DateTime.Today.ToString("yyyy-MM-dd") + "&stationTypeIds=")["getMe"][0]["sensorAnalysis"][0];
            Assert.That(((double)analysis["todayMaxValue"], (double)analysis["todayMinValue"], (double)analysis["todayAvegValue"], (double)analysis["preDayAvegValue"]), Is.EqualTo((5.0, 1.0, 3.0, 2.0)));
            // The expected 4/3 equals (5 − 1) / 3, today's spread over today's mean, checked to
            // within 0.001.
            Assert.That((double)Get("GetScadaSensorAnalysisTwoDays?divisionIds=" + division + "&deptIds=&userID=&dataKindIds=&sensorTypeIds=&analysisDate=" + DateTime.Today.ToString("yyyy-MM-dd"))["getMe"][0]["todayAmpRatio"], Is.EqualTo(4.0 / 3).Within(0.001));

            // An analysisDate that is not a date is refused with 1001.
            Assert.That((string)Get("GetScadaSensorAnalysis?divisionIds=" + division + "&stationIDs=&deptIds=&userID=&dataKindIds=&sensorTypeIds=&analysisDate=x&stationTypeIds=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void GroupsSeeTheirStationsAndUsersFollowStations()
        {
            string groupName = Unique("组");
            // The group is inserted directly under a unique name, which the station list by group
            // name uses further down.
            int group = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_GROUPS (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", groupName));
            int station = Station(Unique("站"), "加压泵站");
            Sensor(station, "出口压力", 0.3);
            // The role JSON grants one group one station. Its GroupName field is not the group's
            // stored name; the later lookup by name uses the stored one.
            string role = "{\"StationRoleLists\":[{\"GroupID\":" + group + ",\"GroupName\":\"g\",\"StationIDs\":[" + station + "]}]}";
            Assert.That((string)Post("StationRoleManage", role)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetStationRoleInfo?GroupIDs=" + group)["getMe"][0]["StationIDs"].Select(s => (int)s), Is.EqualTo(new[] { station }));
            Assert.That((int)Get("GetScadaStationList?GroupName=" + E(groupName))["getMe"].Single()["stationID"], Is.EqualTo(station));
            // The same request with group 999999, taken not to exist, is refused with 1003.
            Assert.That((string)Post("StationRoleManage", role.Replace("\"GroupID\":" + group, "\"GroupID\":999999"))["say"]["statusCode"], Is.EqualTo("1003"));

            // A random user number with no FLOW_USERS row, which the attention calls are expected
            // to accept as given.
            int user = Ids.Next(100000, 999999);
            Assert.That((string)Get("AddStationAttention?userID=" + user + "&stationID=" + station)["say"]["statusCode"], Is.EqualTo("0000"));
            string attention = "GetStationClass?divisionFlag=false&stationTypeFlag=false&deptFlag=true&attentionFlag=true&sensorTypeFlag=false&dataKindFlag=false&userID=" + user;
            Assert.That(Get(attention)["attention"].Select(a => (string)a["id"]), Is.EqualTo(new[] { station.ToString() }));
            Assert.That((string)Get("CancelStationAttention?userID=" + user + "&stationID=" + station)["say"]["statusCode"], Is.EqualTo("0000"));
            // After the cancel, the attention branch is still present but empty.
            Assert.That(Get(attention)["attention"], Is.Empty);
            // An empty user ID is refused with the message 用户ID不能为空 in errMsg.
            Assert.That((string)Get("AddStationAttention?userID=&stationID=" + station)["say"]["errMsg"], Is.EqualTo("用户ID不能为空"));
        }

        [Test]
        public void AlertPlansRaiseTheLevelsTheirSensorsPass()
        {
            // Value 8 and no limits of its own, so only the plan decides whether an alert is
            // raised.
            string sensor = Sensor(Station(Unique("站"), "管网监测点"), "管网压力", 8);
            // An upper-limit plan with two levels, 一级 at 5 and 二级 at 7. The value 8 passes both,
            // so the real-time alert reports the higher level 二级 with its reference value 7.
            string plan = "{\"ProBaseInfo\":{\"alertName\":\"" + Unique("方案") + "\",\"alertType\":\"上限\",\"sensors\":\"" + sensor + "\",\"useFlag\":\"1\"},"
                + "\"AlertInfoList\":[{\"alertState\":\"一级\",\"alertReferValue\":\"5\"},{\"alertState\":\"二级\",\"alertReferValue\":\"7\"}]}";
            int id = (int)Post("AddAlertProject", plan)["getMe"][0];
            // Other plans may be active at the same time, so the alert is picked by this plan's
            // ID.
            JToken alert = Get("GetScadaAlertRealtime?userID=")["getMe"].Single(a => (int)a["alertProID"] == id);
            Assert.That(((string)alert["sensorID"], (string)alert["alertState"], (string)alert["alertReferValue"]), Is.EqualTo((sensor, "二级", "7")));
            Assert.That(Get("GetAlertProjectList?getValues=true&alertID=" + id + "&sensorID=" + sensor + "&stationID=&divisionID=")["getMe"][0]["AlertInfoList"].Count(), Is.EqualTo(2));

            // Turning the plan off takes its alert out of the real-time list.
            Assert.That((string)Get("ChangeUseAlertProject?projectID=" + id + "&isUse=0")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetScadaAlertRealtime?userID=")["getMe"].Where(a => (int)a["alertProID"] == id), Is.Empty);
            // The edit sends the plan with its second level removed; the query parameter is
            // spelled prjectID. The plan then lists one level.
            Assert.That((string)Post("EditAlertProject?prjectID=" + id, plan.Replace(",{\"alertState\":\"二级\",\"alertReferValue\":\"7\"}", ""))["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetAlertProjectList?getValues=true&alertID=" + id + "&sensorID=&stationID=&divisionID=")["getMe"][0]["AlertInfoList"].Count(), Is.EqualTo(1));
            Assert.That((string)Get("DeleteAlertProject?projectIDs=" + id)["say"]["statusCode"], Is.EqualTo("0000"));
            // A second delete of the same plan is refused with 1003.
            Assert.That((string)Get("DeleteAlertProject?projectIDs=" + id)["say"]["statusCode"], Is.EqualTo("1003"));
            // A reference value of "x" is refused with the message 报警条件无效.
            Assert.That((string)Post("AddAlertProject", plan.Replace("\"5\"", "\"x\""))["say"]["errMsg"], Is.EqualTo("报警条件无效"));
        }

        [Test]
        public void RecordedAlarmsAreListedHandledReportedAndCounted()
        {
            string area = Unique("区");
            int station = Station(Unique("站"), "管网监测点", area);
            string sensor = Sensor(station, "管网压力", 0.1, 0.5, 0.2);
            string start = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
            // An open alarm without EndTime from an hour ago, with flag 1 and value 0.1 under the
            // limit 0.2. The statement after it adds a closed alarm from two hours ago, with flag
            // 2 and value 0.6 over 0.5.
            int open = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SensorAlertHistory (SensorID, StartTime, Flag, Value, LimitValue) VALUES (@p0, @p1, 1, 0.1, 0.2); SELECT SCOPE_IDENTITY()", sensor, start));
            WorkflowData.Execute("INSERT INTO SensorAlertHistory (SensorID, StartTime, EndTime, Flag, Value, LimitValue) VALUES (@p0, @p1, @p1, 2, 0.6, 0.5)", sensor, DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss"));

            JToken[] alerts = Get("GetScadaAlertHistory?userID=&timeFrom=&timeTo=&dataKind=&alertType=&sensors=" + sensor + "&stations=&divisionID=&stationTypeID=")["getMe"].ToArray();
            // The expected order, 低于阈值 then 高于阈值, lists the later-starting alarm first; the flag 1
            // alarm is the one shown as 低于阈值.
            Assert.That(alerts.Select(a => (string)a["alertType"]), Is.EqualTo(new[] { "低于阈值", "高于阈值" }));
            // ChangeIsReport answers 1 for this sensor and -1 for an ID no sensor has.
            Assert.That(Get("ChangeIsReport?sensorID=" + sensor).Value<int>(), Is.EqualTo(1));
            Assert.That(Get("ChangeIsReport?sensorID=" + Unique("X")).Value<int>(), Is.EqualTo(-1));
            // The open alarm is handled by its ID with a reason and isSolve=1. Filtering with
            // alertType=1 then lists that alarm alone, as 已确认, with the reason as feedback and the
            // report flag set by ChangeIsReport above.
            Assert.That((bool)Get("EditAlarm?alarmId=" + open + "&alarmReason=" + E("阀门检修") + "&isSolve=1")["success"], Is.True);
            JToken handled = Get("GetScadaAlertHistory?userID=&timeFrom=&timeTo=&dataKind=&alertType=1&sensors=" + sensor + "&stations=&divisionID=&stationTypeID=")["getMe"].Single();
            Assert.That(((string)handled["alertStatus"], (string)handled["alertFeedBack"], (string)handled["isReport"]), Is.EqualTo(("已确认", "阀门检修", "1")));

            JToken list = Get("scada/alarmHistory?area=" + E(area) + "&stationTypeName=&stationName=&startTime=&endTime=&sensorID=" + sensor + "&pageSize=10&pageIndex=1&alarmType=");
            // The paged list by area and sensor counts one record. The analysis by station name,
            // over a window from yesterday to an hour from now, counts both alarms.
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1));
            JToken count = Get("scada/alarmHistoryAnalysis?area=" + E(area) + "&startTime=" + E(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")) + "&endTime=" + E(DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss")) + "&analysisBy=StationName");
            Assert.That((int)count["getMe"].Single()["count"], Is.EqualTo(2));
            // The statistics cover every sensor in the database, so only a lower bound of one 高于阈值
            // alarm can be checked.
            Assert.That(Get("GetScadaAlertStastistics?userID=")["getMe"].Single(s => (string)s["stastisticsName"] == "高于阈值")["values"].Sum(v => (int)v["counts"]), Is.GreaterThanOrEqualTo(1));
        }

        [Test]
        public void CurrentAlarmsAreListedCountedAndMuted()
        {
            string area = Unique("区"), name = Unique("站");
            // One station is above its upper limit (0.9 over 0.5) and one is within its limits
            // (0.3), both in the same unique area. Both sensors are granted to the user, so the
            // calm one is missing from the list because of its value, not for lack of a grant.
            string sensor = Sensor(Station(name, "管网监测点", area), "管网压力", 0.9, 0.5, 0.2);
            string calm = Sensor(Station(Unique("站"), "管网监测点", area), "管网压力", 0.3, 0.5, 0.2);
            string me = Grant(sensor, calm);
            JToken list = GetAs(me, "scada/currentAlarmList?area=" + E(area) + "&stationTypeName=&sensorTypeName=&stationName=&sensorID=&startTime=&endTime=&pageSize=10&pageIndex=1");
            Assert.That(list["getMe"].Select(a => ((string)a["sensorID"], (int)a["alarm"])), Is.EqualTo(new[] { (sensor, 2) }));
            // Counts grouped by area give this area one alarm, read as a double.
            JToken count = Get("scada/currentAlarmListCount?area=" + E(area) + "&stationTypeName=&sensorTypeName=&stationName=&sensorID=&startTime=&endTime=&groupField=area");
            Assert.That(count["getMe"].Select(c => ((string)c["name"], (double)c["count"])), Is.EqualTo(new[] { (area, 1.0) }));

            string xy = "xyscada/currentAlarmList?stationTypeName=&stationName=" + E(name) + "&sensorID=&startTime=&endTime=&pageSize=10&pageIndex=1";
            Assert.That(GetAs(me, xy)["getMe"].Count(), Is.EqualTo(1));
            // Setting isReceive=0 on the alarming sensor takes it off the list by station name as
            // read by the granted user.
            Assert.That((string)Get("xyscada/editSensorInfo?sensorID=" + sensor + "&isReceive=0")["statusCode"], Is.EqualTo("0000"));
            Assert.That(GetAs(me, xy)["getMe"], Is.Empty);

            // CloseAlarm with alarmId 0 names the alarm by sensor and station, after which the
            // area's current list is empty.
            Assert.That((bool)Get("CloseAlarm?alarmId=0&sensorID=" + sensor + "&stationName=" + E(name) + "&sensorName=x&user=u")["success"], Is.True);
            Assert.That(GetAs(me, "scada/currentAlarmList?area=" + E(area) + "&stationTypeName=&sensorTypeName=&stationName=&sensorID=&startTime=&endTime=&pageSize=10&pageIndex=1")["getMe"], Is.Empty);
            // A group field containing a space is refused with -200. An unknown sensor for
            // editSensorInfo is refused with 1003.
            Assert.That((string)Get("scada/currentAlarmListCount?area=&stationTypeName=&sensorTypeName=&stationName=&sensorID=&startTime=&endTime=&groupField=" + E("a b"))["say"]["statusCode"], Is.EqualTo("-200"));
            Assert.That((string)Get("xyscada/editSensorInfo?sensorID=" + Unique("X") + "&isReceive=0")["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void ReadingsAreGivenBySpanWithTheirChangesAndRanges()
        {
            // A cumulative flow sensor with value 9 and limits 10 and 0, read at 01:00, 02:00 and
            // 03:00 today as 1, 4 and 9.
            string sensor = Sensor(Station(Unique("站"), "管网监测点"), "累计流量", 9, 10, 0);
            Readings(sensor, (Today("01:00:00"), 1), (Today("02:00:00"), 4), (Today("03:00:00"), 9));
            string span = "&startTime=" + E(Today("00:00:00")) + "&endTime=" + E(Today("23:59:59"));

            Assert.That(Get("GetHistoryScada?sensorID=" + sensor + span + "&flag=1")["historyItemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 1.0, 4, 9 }));
            JToken named = Get("GetHistoryScadaNew?sensorID=" + sensor + span);
            Assert.That(((string)named["sensorName"], (string)named["uplimit"], named["historyItemList"].Count()), Is.EqualTo(("累计流量", "10", 3)));
            // The change list gives the differences between successive readings as strings: 4 − 1
            // = 3 and 9 − 4 = 5, one item fewer than there are readings.
            Assert.That(Get("GetHistoryScadaChange?sensorID=" + sensor + span)["historyItemList"].Select(i => (string)i["value"]), Is.EqualTo(new[] { "3", "5" }));
            // A zoom of 1440 over one day yields a single range, with Max 9 and Min 1.
            JToken range = Get("GetScadaSensorHistory?sensorIds=" + sensor + span + "&zoom=1440")["getMe"].Single()["sensorValRange"].Single();
            Assert.That(((double)range["Max"], (double)range["Min"]), Is.EqualTo((9.0, 1.0)));

            // An unknown sensor gets the message 传感器不存在, and a start time of "x" gets 1001.
            Assert.That((string)Get("GetHistoryScadaNew?sensorID=" + Unique("X") + span)["message"], Is.EqualTo("传感器不存在"));
            Assert.That((string)Get("GetScadaSensorHistory?sensorIds=" + sensor + "&startTime=x&endTime=&zoom=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void RawReadingsOverMidnightReadTheEndDaysTable()
        {
            // The sensor has readings only, no Sensor row. Its day is random within about eight
            // years from a far-off year, so both day tables start empty.
            string sensor = Unique("R");
            DateTime day = new DateTime(2040, 1, 1).AddDays(Ids.Next(0, 3000));
            Readings(sensor, (day.ToString("yyyy-MM-dd 23:00:00"), 1), (day.AddDays(1).ToString("yyyy-MM-dd 05:00:00"), 2));
            // 23:00 lands in one day's table and 05:00 in the next. The window from 22:00 to 06:00
            // must read both tables to return 1 and then 2.
            string span = "&startTime=" + E(day.ToString("yyyy-MM-dd 22:00:00")) + "&endTime=" + E(day.AddDays(1).ToString("yyyy-MM-dd 06:00:00"));
            Assert.That(Get("GetHistoryScada?sensorID=" + sensor + span + "&flag=1")["historyItemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 1.0, 2 }));
        }

        [Test]
        public void OptionsStatesAndMonitorsShowTheStationsNow()
        {
            // A unique station type, so the type options find exactly this type and the station
            // options for it exactly this station.
            string type = Unique("泵站"), name = Unique("站");
            int station = Station(name, type);
            string pressure = Sensor(station, "进口压力", 0.9, 0.8, 0.1);
            // A second inlet-pressure sensor named 二号进口压力 at 0.5 beside the first at 0.9, both
            // with limits 0.8 and 0.1. The threshold list later shows these two values as
            // inletPressure_1 and inletPressure_2, in either order.
            Sensor(station, "进口压力", 0.5, 0.8, 0.1, "二号进口压力");
            int flowStation = Station(Unique("站"), "流量站");
            Sensor(flowStation, "瞬时流量", 12);
            Sensor(flowStation, "累计流量", 3400);

            string typeId = (string)Get("scada/stationtype/options").Single(o => (string)o["name"] == type)["id"];
            Assert.That(Get("scada/station/options?stationTypeId=" + typeId).Select(o => (string)o["id"]), Is.EqualTo(new[] { station.ToString() }));
            Assert.That(Get("scada/sensor/options?stationId=" + station + "&sensorTypeId=").Count(), Is.EqualTo(2));
            // The real-time post takes a JSON array of IDs sent as text/plain. The sensor at 0.9
            // is expected with state 1, and an empty body gets an empty array.
            Assert.That((int)Post("scada/sensor/realtime", "[\"" + pressure + "\"]", "text/plain").Single()["state"], Is.EqualTo(1));
            Assert.That(Post("scada/sensor/realtime", "", "text/plain"), Is.Empty);
            // States are summed over every sensor in the database, so only a lower bound of the
            // four made so far can be checked.
            Assert.That(Get("scada/state")["sensorStates"].Sum(s => int.Parse((string)s["value"])), Is.GreaterThanOrEqualTo(4));
            Assert.That(Get("scada/pressureMonitor?area=&name=" + E(name) + "&sensorTypes=&stationTypes=").Single()["sensors"].Count(), Is.EqualTo(2));
            Assert.That(Get("scada/pump").Single(s => (string)s["stationName"] == name)["sensors"].Count(), Is.EqualTo(2));
            string quality = Unique("站"), booster = Unique("站");
            Sensor(Station(quality, Unique("水质站")), "余氯", 0.5);
            string boosterArea = Unique("片区");
            Sensor(Station(booster, Unique("加压站"), boosterArea), "出口压力", 0.35, 0.6, 0.2);
            // Looked up by its unique name, the water-quality station shows one sensor with value
            // 0.5. The pump station's name finds nothing in that list.
            Assert.That(Get("scada/waterQualityMonitor?area=&name=" + E(quality)).Single()["sensors"].Single()["value"].ToString(), Is.EqualTo("0.5"));
            Assert.That(Get("scada/waterQualityMonitor?area=&name=" + E(name)), Is.Empty);
            JToken boosted = Get("scada/boosterMonitor?area=&name=" + E(booster) + "&type=").Single();
            // The booster's 0.35 lies between 0.2 and 0.6, so alarm 0 is expected, and its unique
            // area must appear in the booster list.
            Assert.That((string)boosted["sensorName"] + ":" + (string)boosted["lastValue"] + ":" + (int)boosted["alarm"], Is.EqualTo("出口压力:0.35:0"));
            Assert.That(Get("scada/boosterList").Select(b => (string)b), Does.Contain(boosterArea));
            // The flow station was created under an inline Unique name, so its name is read back
            // from Station. Its instantaneous and cumulative sensors fill the two lists with one
            // each.
            JToken flow = Get("scada/flowMonitor?area=&name=" + E((string)WorkflowData.Scalar("SELECT Name FROM Station WHERE ID = @p0", flowStation)) + "&pageSize=10&pageIndex=1")["getMe"].Single();
            Assert.That((flow["shunshiSensor"].Count(), flow["leijiSensor"].Count()), Is.EqualTo((1, 1)));

            JToken threshold = Get("GetPressureThreshold").Single(t => (string)t["stationId"] == station.ToString());
            Assert.That(new[] { (string)threshold["inletPressure_1"], (string)threshold["inletPressure_2"] }, Is.EquivalentTo(new[] { "0.9", "0.5" }));
            // The change sets uplimit_1 to 1.2 and uplimit_2 to 1.1 for the station. The upper
            // limits of its sensors then sum to 2.3 = 1.2 + 1.1, showing each of the two sensors
            // got one. The sum is compared within 1e-9 to allow for floating-point error.
            string change = "[{\"stationId\":\"" + station + "\",\"uplimit_1\":\"1.2\",\"lowlimit_1\":\"0.2\",\"uplimit_2\":\"1.1\",\"lowlimit_2\":\"0.3\",\"delay\":\"15\"}]";
            Assert.That((string)Get("UpdatePressureThreshold?str=" + E(change))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT SUM(Uplimit) FROM Sensor WHERE StationID = @p0", station)), Is.EqualTo(2.3).Within(1e-9));
            // A str that is not JSON is refused with 1001.
            Assert.That((string)Get("UpdatePressureThreshold?str=x")["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void SuppliesAreSummedByStationDayAndMonth()
        {
            string stationType = Unique("水厂"), sensorType = Unique("供水量");
            // Unique station and sensor types keep other tests' cached rows out of the sums. The
            // sensor gets no current value, so only the cached day rows count.
            string sensor = Sensor(Station(Unique("站"), stationType), sensorType, null);
            // Cached day values of 100 and 50 on two days of one month and 30 in the next. The
            // daily figure over both months is 180 with rate 1.0, and the monthly figures are 150
            // and 30.
            foreach (var (day, value) in new[] { ("2031-01-10", 100.0), ("2031-01-11", 50.0), ("2031-02-01", 30.0) })
                WorkflowData.Execute("INSERT INTO daycachedata (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", sensor, day + " 00:00:00", value);
            string query = "?stationTypes=" + E(stationType) + "&sensorTypes=" + E(sensorType) + "&startTime=2031-01-01&endTime=2031-02-28";
            JToken daily = Get("getDailyWaterSupply" + query)["getMe"].Single();
            Assert.That(((double)daily["supplyWater"], (double)daily["rate"]), Is.EqualTo((180.0, 1.0)));
            Assert.That(Get("getMonthSupplyWater" + query)["getMe"].Select(m => ((string)m["time"], (double)m["value"])), Is.EqualTo(new[] { ("2031-01", 150.0), ("2031-02", 30.0) }));
            // A start time of "x" is refused with 1001.
            Assert.That((string)Get("getDailyWaterSupply?stationTypes=&sensorTypes=&startTime=x&endTime=")["say"]["statusCode"], Is.EqualTo("1001"));

            string name = Unique("站");
            string meter = Sensor(Station(name, "水厂"), "累计流量", 130, name: "出厂累计");
            // The meter read 100 at 23:00 yesterday and 130 at 01:00 today. The supply is 30 = 130
            // − 100, with yesterday's reading as the previous pointer and today's as the end
            // pointer.
            Readings(meter, (DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + " 23:00:00", 100), (Today("01:00:00"), 130));
            JToken supply = Get("GetStationDailySupply?stationTypeName=" + E("水厂") + "&stationName=" + E(name) + "&waterSensorNames=" + E("出厂累计"));
            // The answer is a list of Key/Value pairs, turned into a dictionary so their order
            // does not matter.
            Assert.That(supply.ToDictionary(p => (string)p["Key"], p => (double)p["Value"]), Is.EquivalentTo(new Dictionary<string, double> { { "供水量", 30 }, { "上日指针值", 100 }, { "本日末指针值", 130 } }));
        }

        [Test]
        public void SensorLimitsAreSetByTimeWindowAndInBulk()
        {
            string sensor = Sensor(Station(Unique("站"), "管网监测点"), "管网压力", 0.4);
            // One window: upper 0.6 and lower 0.2 from 08:00 to 18:00, over the year's days given.
            string limits = "[{\"uplimit\":\"0.6\",\"lowlimit\":\"0.2\",\"startDate\":\"2031-01-01\",\"endDate\":\"2031-12-31\",\"startTime\":\"08:00\",\"endTime\":\"18:00\"}]";
            Assert.That((bool)Get("setSensorLimitValues?sensorIDs=" + sensor + "&sensorLimits=" + E(limits))["success"], Is.True);
            JToken limit = Get("getSensorLimitValues?sensorID=" + sensor)["data"].Single();
            Assert.That(((string)limit["uplimit"], (string)limit["startTime"]), Is.EqualTo(("0.6", "08:00")));
            // The same operation by form POST with an empty list clears the windows, and the read
            // afterwards finds none.
            Assert.That((bool)Post("setSensorLimitValues?sensorIDs=" + sensor, "sensorLimits=" + E("[]"), "application/x-www-form-urlencoded")["success"], Is.True);
            Assert.That(Get("getSensorLimitValues?sensorID=" + sensor)["data"], Is.Empty);
            // An unknown sensor is refused with 1003.
            Assert.That((string)Get("setSensorLimitValues?sensorIDs=" + Unique("X") + "&sensorLimits=" + E(limits))["statusCode"], Is.EqualTo("1003"));

            // The bulk update by type 站点, with this sensor as the list, sets its Uplimit to 9 in
            // the database. An empty list is refused with 1001.
            Assert.That((string)Get("scada/updateSensorLimit?type=" + E("站点") + "&list=" + sensor + "&uplimit=9&lowlimit=1&delay=30&mutation=")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT Uplimit FROM Sensor WHERE ID = @p0", sensor)), Is.EqualTo(9));
            Assert.That((string)Get("scada/updateSensorLimit?type=" + E("站点") + "&list=&uplimit=9&lowlimit=1&delay=&mutation=")["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void MeteringAreasAreAddedFoundChangedAndDeleted()
        {
            string name = Unique("计量区"), code = Unique("C"), level = Unique("级");
            // The level is unique, so the level list, the search by level and the names by level
            // can only find this area.
            int area = MeteringArea(name, level, code);
            // Reusing the code gets 1004, all-empty fields get 1001, and parent 999999, taken to
            // be unused, gets 1003.
            Assert.That((string)Get("AddMeteringArea?creator=&areaCode=" + code + "&areaName=x&parentId=&geometry=&userCount=&meterBrand=&transType=&departName=&targetLeakage=&level=")["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)Get("AddMeteringArea?creator=&areaCode=&areaName=&parentId=&geometry=&userCount=&meterBrand=&transType=&departName=&targetLeakage=&level=")["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)Get("AddMeteringArea?creator=&areaCode=&areaName=x&parentId=999999&geometry=&userCount=&meterBrand=&transType=&departName=&targetLeakage=&level=")["statusCode"], Is.EqualTo("1003"));
            Assert.That(Get("GetDMALevels").Select(l => (string)l), Does.Contain(level));

            // After the rename, with 20 users and a target leakage of 8, the area is found again
            // by its new name as the keyword.
            Assert.That((string)Get("ModifyMeteringArea?id=" + area + "&areaCode=" + code + "&areaName=" + E(name + "b") + "&geometry=&userCount=20&meterBrand=&transType=&departName=&targetLeakage=8")["statusCode"], Is.EqualTo("0000"));
            JToken found = Get("GetDMAByKeyWord?level=" + E(level) + "&keyWord=" + E(name + "b")).Single();
            Assert.That(((int)found["userCount"], (double)found["targetLeakage"]), Is.EqualTo((20, 8.0)));
            Assert.That(Get("GetAreaName?level=" + E(level))["getMe"].Select(n => (string)n), Is.EqualTo(new[] { name + "b" }));

            // After the delete the area is gone from the list, and a second delete is refused with
            // 1003.
            Assert.That((string)Get("DeleteMeteringArea?id=" + area)["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetMeteringArea").Where(a => (int)a["id"] == area), Is.Empty);
            Assert.That((string)Get("DeleteMeteringArea?id=" + area)["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void SensorsBoundToAnAreaGiveItsNightFlow()
        {
            int area = MeteringArea(Unique("计量区"));
            int station = Station(Unique("站"), "流量站");
            string inlet = Sensor(station, "瞬时流量", 30, name: "进水"), outlet = Sensor(station, "瞬时流量", 10, name: "出水");
            // The inlet is bound through AddDMASensorRelation and the outlet through
            // AddDMASensorHRelation. Binding the inlet again gets 1004, and both directions then
            // show on the area.
            Assert.That((string)Get("AddDMASensorRelation?areaId=" + area + "&sensorId=" + inlet + "&direction=" + E("入口") + "&minValue=0")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("AddDMASensorHRelation?areaId=" + area + "&sensorId=" + outlet + "&SensorType=" + E("流量计") + "&direction=" + E("出口"))["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("AddDMASensorRelation?areaId=" + area + "&sensorId=" + inlet + "&direction=" + E("入口") + "&minValue=0")["statusCode"], Is.EqualTo("1004"));
            Assert.That(Get("GetDMARelatedSensor?areaId=" + area).Select(s => (string)s["direction"]), Is.EquivalentTo(new[] { "入口", "出口" }));
            Assert.That(Get("GetAreaSensorTypeByID?areaIDForSensor=" + area)["getMe"].Single()["senrsorTypeDetailList"].Count(), Is.EqualTo(2));

            string day = "2031-03-05";
            // Inlet and outlet read 30 and 10 at 02:00, 25 and 12 at 03:00, and 80 and 20 at
            // 12:00. Inlet minus outlet gives 20, 13 and 60, so between 01:00 and 05:00 the
            // minimum is 13 at 03:00.
            Readings(inlet, (day + " 02:00:00", 30), (day + " 03:00:00", 25), (day + " 12:00:00", 80));
            Readings(outlet, (day + " 02:00:00", 10), (day + " 03:00:00", 12), (day + " 12:00:00", 20));
            JToken night = Get("NightMinFlowAnaly?areaId=" + area + "&stDate=" + day + "&eDate=" + day + "&stTime=01:00:00&eTime=05:00:00").Single();
            Assert.That(((double)night["minFlow"], (string)night["time"]), Is.EqualTo((13.0, day + " 03:00:00")));
            // Over the whole day the 12:00 difference of 60 is larger, so the minimum is still 13.
            Assert.That((string)Get("AreaMinFlowAnal?areaId=" + area + "&startDate=" + day + "&endDate=" + day)["getMe"].Single()["currentValue"], Is.EqualTo("13"));
            Assert.That((string)Get("NightMinFlowAnaly?areaId=" + area + "&stDate=x&eDate=&stTime=&eTime=")["statusCode"], Is.EqualTo("1001"));
            // Per sensor within the night window, the minima are the inlet's 25 and the outlet's
            // 10.
            Assert.That(Get("NightMinFlowAnal?areaId=" + area + "&SDt=" + day + "&STm=01:00:00&ETm=05:00:00")["getMe"].Select(s => (string)s["currentValue"]), Is.EquivalentTo(new[] { "25", "10" }));
            Assert.That((string)Get("NightMinFlowAnal?areaId=" + area + "&SDt=x&STm=&ETm=")["say"]["statusCode"], Is.EqualTo("1001"));

            // Unbinding the outlet succeeds once and then gets 1003.
            Assert.That((string)Get("unBindSensorToArea?areaID=" + area + "&sensorID=" + outlet)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("unBindSensorToArea?areaID=" + area + "&sensorID=" + outlet)["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void DmaPagesGiveTheBalancePressurePassRateAndDailyFlows()
        {
            string level = Unique("级");
            int area = MeteringArea(Unique("计量区"), level);
            // MeteringArea passes no minimum service pressure, so the value is set straight in
            // CIV_DMA_AREA.
            WorkflowData.Execute("UPDATE CIV_DMA_AREA SET 最小服务压力 = 0.2 WHERE ID = @p0", area);
            int station = Station(Unique("站"), "管网监测点");
            string gage = Sensor(station, "管网压力", 0.3), flow = Sensor(station, "瞬时流量", 5);
            // The gage is bound as the least favourable point (最不利点) and the flow sensor as an
            // instantaneous inlet.
            string bind = "[{\"areaId\":" + area + ",\"sensorID\":\"" + gage + "\",\"SensorType\":\"压力计\",\"type\":\"最不利点\"},{\"areaId\":" + area + ",\"sensorID\":\"" + flow + "\",\"SensorType\":\"流量计\",\"type\":\"入口\",\"FlowType\":\"瞬时\"}]";
            Assert.That((string)Post("BindSensorToArea", bind)["statusCode"], Is.EqualTo("0000"));
            // History rows: the gage reads 0.3 and 0.1 on one day, and the flow reads 5 and 7 that
            // day and 4 the next.
            foreach (var (sensor, time, value) in new[] { (gage, "2031-05-03 08:00:00", 0.3), (gage, "2031-05-03 09:00:00", 0.1), (flow, "2031-05-03 08:00:00", 5.0), (flow, "2031-05-03 09:00:00", 7.0), (flow, "2031-05-04 08:00:00", 4.0) })
                WorkflowData.Execute("INSERT INTO SensorHistory (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", sensor, time, value);

            // Of the gage's two readings only 0.3 reaches the minimum 0.2, so the pass rate is 1 /
            // 2 = 0.5.
            Assert.That((double)Get("GetWeakPressurePassedRate?areaId=" + area + "&stmonth=2031-05&endmonth=2031-05")["getMe"].Single()["value"], Is.EqualTo(0.5));
            JToken daily = Get("GetDayAccumulateFlow?areaId=" + area + "&stdate=2031-05-01&enddate=2031-05-31")["getMe"].Single();
            // Each day's flow is the sum of that day's readings: 5 + 7 = 12, then 4.
            Assert.That(daily["list"].Select(d => (double)d["value"]), Is.EqualTo(new[] { 12.0, 4.0 }));
            // The gage's 0.1 must appear in exactly one pressure alarm reason.
            Assert.That(Get("GetAlarmInfo?type=" + E("压力") + "&stdate=2031-05-01&enddate=2031-05-31")["getMe"].Count(a => ((string)a["reason"]).Contains("0.1")), Is.EqualTo(1));

            // A balance entry of supply 1000 and registered water 800 answers the entry's month in
            // info.
            Assert.That((string)Post("WaterBalanceEntry", "{\"areaID\":" + area + ",\"allSupportWater\":1000,\"registerWater\":800,\"createDate\":\"2031-05-01\"}", "text/plain")["info"], Is.EqualTo("2031-05"));
            JToken leakage = Get("GetLeakageCalculationData?level=" + E(level) + "&time=2031-05")["getMe"].Single();
            // Supply is 1000 and actual leakage 1000 − 800 = 200. Target leakage is 1000 × 12 /
            // 100 = 120, from the target of 12 that MeteringArea gave the area.
            Assert.That(((double)leakage["supplyWaterTotal"], (double)leakage["actualLeakage"], (double)leakage["targetLeakage"]), Is.EqualTo((1000.0, 200.0, 120.0)));
            JToken node = Get("GetDMAreasTree")["getMe"].Single(a => (int)a["id"] == area);
            // The tree counts the one gage and the one flow sensor bound above.
            Assert.That(((int)node["linkGage"], (int)node["linkSensor"]), Is.EqualTo((1, 1)));

            // An unknown area gets 400 for the pass rate and 1003 for a balance entry.
            Assert.That((string)Get("GetWeakPressurePassedRate?areaId=999999&stmonth=&endmonth=")["say"]["statusCode"], Is.EqualTo("400"));
            Assert.That((string)Post("WaterBalanceEntry", "{\"areaID\":999999}", "text/plain")["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void DmaAreasListTheirBoundSensorsAndFlows()
        {
            string level = Unique("级");
            string areaName = Unique("计量区");
            int area = MeteringArea(areaName, level);
            int station = Station(Unique("站"), "管网监测点");
            string gage = Sensor(station, "管网压力", 0.3), flow = Sensor(station, "瞬时流量", 5);
            string bind = "[{\"areaId\":" + area + ",\"sensorID\":\"" + gage + "\",\"SensorType\":\"压力计\",\"type\":\"最不利点\"},{\"areaId\":" + area + ",\"sensorID\":\"" + flow + "\",\"SensorType\":\"流量计\",\"type\":\"入口\",\"FlowType\":\"瞬时\"}]";
            Assert.That((string)Post("BindSensorToArea", bind)["statusCode"], Is.EqualTo("0000"));
            // The inlet read 6 at 02:00 and 9 at 12:00 on one day.
            Readings(flow, ("2031-06-03 02:00:00", 6), ("2031-06-03 12:00:00", 9));
            JToken overview = Get("GetDMAAreaOverview?level=" + E(level) + "&time=&completionStatus=")["getMe"].Single();
            // The unique level holds only this area, so the overview counts 1.
            Assert.That((string)overview["counts"], Is.EqualTo("1"));
            JToken calculation = Get("GetAreaLeakageCalculationData?areaIdList=" + area + "&time=2031-06")["getMe"].Single();
            // The month asked is echoed back, with the target leakage rate of 12 that MeteringArea
            // gave.
            Assert.That((string)calculation["monthDate"] + "," + (double)calculation["targetLeakageRate"], Is.EqualTo("2031-06,12"));
            // An unknown area ID gets an empty list, not a refusal.
            Assert.That(Get("GetAreaLeakageCalculationData?areaIdList=999999&time=2031-06")["getMe"], Is.Empty);
            Assert.That(Get("GetDMASensor?level=" + E(level) + "&time=&areaID=" + area)["getMe"].Select(x => (string)x["dmaSensorInf"]["direction"]), Is.EquivalentTo(new[] { "最不利点", "入口" }));
            Assert.That(Get("GetAreaListAttachSensor?level=" + E(level))["getMe"].Select(a => (string)a["areaName"]).Distinct(), Is.EqualTo(new[] { areaName }));
            // The inlet's readings of the day within the hours asked.
            Assert.That(Get("RealTimeFlow?sensorID=" + flow + "&startDate=2031-06-03&endDate=2031-06-03&startTime=00:00:00&endTime=23:59:59&areaID=" + area)["getMe"].Select(r => (string)r["currentValue"]), Is.EqualTo(new[] { "6", "9" }));
            // Narrowing the hours to 00:00–05:00 leaves only the 02:00 reading of 6.
            Assert.That(Get("RealTimeFlow?sensorID=" + flow + "&startDate=2031-06-03&endDate=2031-06-03&startTime=00:00:00&endTime=05:00:00&areaID=" + area)["getMe"].Select(r => (string)r["currentValue"]), Is.EqualTo(new[] { "6" }));
            // A start date of "x" is only checked not to succeed.
            Assert.That((string)Get("RealTimeFlow?sensorID=" + flow + "&startDate=x&endDate=&startTime=&endTime=&areaID=" + area)["say"]["statusCode"], Is.Not.EqualTo("0000"));
            Assert.That(Get("GetStationListForTipDMA?areaIDForSensor=" + area)["getMe"].Single()["sensorDMA"].Select(x => (string)x["direction"]), Is.EquivalentTo(new[] { "最不利点", "入口" }));
            Assert.That(Get("queryBindSensor?pageNumber=1&pageSize=10&queryState=" + E("已挂接") + "&SensorID=0&queryContent=&Type=&AreaID=" + area)["getMe"].Select(x => (string)x["type"]), Is.EquivalentTo(new[] { "最不利点", "入口" }));
            JToken prior = Get("GetPriorDMAreas")["getMe"].Single(a => (int)a["id"] == area);
            Assert.That((int)prior["linkGage"] + "," + (int)prior["linkSensor"], Is.EqualTo("1,1"));

            // The meters' binding history.
            string who = Unique("挂接人");
            // BindUserHistory answers XML, so a count of 1 is matched as ">1<". An empty list gets
            // the message 挂接记录不能为空.
            Assert.That(Site.Post(Service + "BindUserHistory", "[{\"userId\":\"7\",\"userName\":\"" + who + "\",\"bindType\":\"add\",\"bindLayer\":\"水表\",\"bindUserNum\":\"3\",\"bindEquipNum\":\"0\"}]"), Does.Contain(">1<"));
            // The wide time range is sure to include the new record, which is picked out by its
            // unique user name.
            Assert.That((string)Get("GetBindUserHistory?startTime=2000-01-01&endTime=2100-01-01")["getMe"].First(h => (string)h["userName"] == who)["bindUserNum"], Is.EqualTo("3"));
            Assert.That(Site.Post(Service + "BindUserHistory", "[]"), Does.Contain("挂接记录不能为空"));
        }

        [Test]
        public void SensorsAreMonitoredByTableAndDeletedInBulk()
        {
            int station = Station(Unique("站"), "管网监测点");
            // Sensor a reads 0.35 over its upper limit 0.3; b reads 0.2 with no limits. The pairs
            // are sorted on both sides so the answer's order does not matter, with fAlarm 2 for a
            // and 0 for b.
            string a = Sensor(station, "管网压力", 0.35, up: 0.3), b = Sensor(station, "管网压力", 0.2);
            JToken row = JToken.Parse(Site.Get(Service + "GetTableMonitoringData")).Single(t => (string)t["stationId"] == station.ToString());
            Assert.That(row["sensors"].Select(x => (string)x["sensorId"] + ":" + (string)x["fAlarm"]).OrderBy(x => x), Is.EqualTo(new[] { a + ":2", b + ":0" }.OrderBy(x => x)));
            // A comma list deletes both sensors, leaving the station with none. Deleting a again
            // gets 1003, and an empty list gets 1001.
            Assert.That((string)Get("DeleteSensors?sensorID=" + a + "," + b)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM Sensor WHERE StationID = @p0", station), Is.EqualTo(0));
            Assert.That((string)Get("DeleteSensors?sensorID=" + a)["say"]["statusCode"], Is.EqualTo("1003"));
            Assert.That((string)Get("DeleteSensors?sensorID=")["say"]["statusCode"], Is.EqualTo("1001"));
            WorkflowData.EnsureUsers();
            // The group list must name the group of WorkflowData.UserA as 受理岗 once EnsureUsers has
            // run.
            Assert.That((string)Get("GetGroupInfoList")["getMe"].Single(g => (int)g["GroupID"] == WorkflowData.UserA)["GroupName"], Is.EqualTo("受理岗"));
        }

        [Test]
        public void DmaOperationPagesListAnAreasMonths()
        {
            string name = Unique("计量区");
            int area = MeteringArea(name);
            // One row a month asked for (their figures are read where the balance's 年月 compares as a date with the month's first day).
            Assert.That(Get("GetDMAOperOverView?stmonth=2025-05&endmonth=2025-07&areaId=" + area)["getMe"].Select(m => (string)m["areaName"] + ":" + (string)m["date"]),
                Is.EqualTo(new[] { name + ":2025-05", name + ":2025-06", name + ":2025-07" }));
            // An area ID that is not a number gets 400 from both the overview and the water
            // balance.
            Assert.That((string)Get("GetDMAOperOverView?stmonth=&endmonth=&areaId=x")["say"]["statusCode"], Is.EqualTo("400"));
            Assert.That((string)Get("GetDMAWaterBalance?areaId=x&stdate=&enddate=")["say"]["statusCode"], Is.EqualTo("400"));
            WorkflowData.EnsureUsers();
            Assert.That(Get("GetUserList")["getMe"].Select(u => (string)u), Does.Contain("测试甲"));
        }

        [Test]
        public void AStationsSensorsAreListedByTypeNameAndCompany()
        {
            string typeName = Unique("站型"), name = Unique("站");
            int station = Station(name, typeName);
            // p reads 0.4 over its upper limit 0.3, and f is an instantaneous flow at 20. Both are
            // granted to the user whose cookie reads the lists below.
            string p = Sensor(station, "出厂压力", 0.4, up: 0.3), f = Sensor(station, "瞬时流量", 20);
            // Sensor finds or creates the type by name only, so the type ID is read back for p.
            string sensorType = WorkflowData.Scalar("SELECT SensorTypeID FROM Sensor WHERE ID = @p0", int.Parse(p)).ToString();
            string me = Grant(p, f);
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Readings today at 00:30 and 01:30: f is 10 and 30, p is 0.2 and 0.4.
            Readings(f, (today + " 00:30:00", 10), (today + " 01:30:00", 30));
            Readings(p, (today + " 00:30:00", 0.2), (today + " 01:30:00", 0.4));
            // A string copy of the ID, for comparing with IDs that the lists answer as strings.
            string station_ = station.ToString();

            Assert.That(GetAs(me, "scada/sensortype/options?stationId=" + station).Select(t => (string)t["name"]), Is.EquivalentTo(new[] { "出厂压力", "瞬时流量" }));
            Assert.That(GetAs(me, "scada/getSensorTypeList")["getMe"].Select(t => (string)t["name"]), Does.Contain("出厂压力").And.Contain("瞬时流量"));
            Assert.That(GetAs(me, "scada/getStationSensors")["getMe"].Single(st => (string)st["id"] == station_)["sensors"].Select(x => (string)x["sensorID"]), Is.EquivalentTo(new[] { p, f }));
            Assert.That(GetAs(me, "scada/getSensorTypeSensors")["getMe"].Single(t => (string)t["id"] == sensorType)["sensors"].Select(x => (string)x["sensorID"]), Does.Contain(p));
            Assert.That(GetAs(me, "scada/getSensors?stationNames=" + E(name) + "&sensorNames=")["getMe"].Select(x => (string)x), Is.EquivalentTo(new[] { p, f }));
            // The type's sensor data holds p but not f, which belongs to another type.
            Assert.That(GetAs(me, "getSensorTypeSensorData?sensorTypeID=" + sensorType)["data"].Select(x => (string)x["sensorID"]), Does.Contain(p).And.Not.Contain(f));
            // By the station's type and name: its flow now, its key sensors (the gage above its limit), its type.
            Assert.That(GetAsText(me, "GetStationCurrentDaySupply?stationTypeName=" + E(typeName) + "&stationName=" + E(name) + "&waterSensorNames=" + E("瞬时流量")), Is.EqualTo("20"));
            // Key sensors show p with alarm 1 and f with 0.
            Assert.That(GetAs(me, "GetStationRealKeySensors?stationTypeName=" + E(typeName) + "&stationName=" + E(name)).Select(x => (string)x["sensorID"] + ":" + (int)x["alarm"]), Is.EquivalentTo(new[] { p + ":1", f + ":0" }));
            Assert.That(GetAs(me, "GetStationType?types=" + E(typeName)).Select(t => (string)t["stationTypeName"]), Is.EqualTo(new[] { typeName }));
            Assert.That(GetAs(me, "GetRealtimeScadaDataByStationTypeNames?stationTypeName=" + E(typeName))["stationList"].Select(st => (string)st["Key"]["stationName"]), Is.EqualTo(new[] { name }));
            // The real-time values of all its sensors, or of those asked, and the station for a company's list.
            Assert.That(GetAs(me, "GetRealTimeScadaAll?stationID=" + station)["sensorList"].Single()["Value"].SelectMany(v => v["sensorItemList"]).Select(x => (string)x["lastValue"]), Is.EquivalentTo(new[] { "0.4", "20" }));
            Assert.That(GetAs(me, "GetRealTimeScadaAllForCompany?stationID=" + station + "&sensorIDs=" + p)["sensorList"].Single()["Value"].SelectMany(v => v["sensorItemList"]).Select(x => (string)x["sensorID"]), Is.EqualTo(new[] { p }));
            Assert.That(GetAs(me, "GetStaionListForCompany?stationIDs=" + station).Select(st => (string)st["stationName"]), Is.EqualTo(new[] { name }));
            // The day's readings: the flow's history, the factory's day with its mean, the remote meters' page.
            Assert.That(GetAs(me, "scada/history?sensorID=" + f + "&startTime=" + today + "&endTime=" + today + " 23:59:59")["historyItemList"].Select(h => (double)h["value"]), Is.EqualTo(new[] { 10.0, 30.0 }));
            JToken factory = GetAs(me, "scada/getFactoryMonitorData?stationTypes=" + E(typeName) + "&sensorTypes=")["getMe"].Single()["sensorItems"].Single(x => (string)x["sensorID"] == p);
            // The factory's average 0.3 is (0.2 + 0.4) / 2, and its current value 0.4 is p's
            // real-time value.
            Assert.That((double)factory["averageValue"] + "," + (double)factory["currentValue"], Is.EqualTo("0.3,0.4"));
            Assert.That(GetAs(me, "scada/getRemoteMeterMonitorData?area=&filter=" + E(name) + "&pageSize=10&pageIndex=1&sensorTypes=&stationTypes=" + E(typeName))["getMe"].Single()["sensorItems"].Select(k => (string)k["Key"]),
                Is.EquivalentTo(new[] { "出厂压力", "瞬时流量" }));
            Assert.That(GetAs(me, "getFlowToday?stationNames=" + E(name) + "&sensorTypeNames=" + E("瞬时流量") + "&stationTypeNames=" + E(typeName))["data"].Select(x => (string)x["sensorID"]), Is.EqualTo(new[] { f }));
            // A station name that no station has gets an empty list.
            Assert.That(GetAs(me, "scada/getSensors?stationNames=" + E(Unique("无此站")) + "&sensorNames=")["getMe"], Is.Empty);
        }

        [Test]
        public void AStationsDayIsCountedReportedAndItsAreaAlarmsListed()
        {
            string typeName = Unique("站型"), name = Unique("站");
            int station = Station(name, typeName);
            string p = Sensor(station, "出厂压力", 0.4, up: 0.3), f = Sensor(station, "瞬时流量", 20);
            string me = Grant(p, f);
            // day is a query fragment starting with "&"; Substring(1) drops that "&" where the
            // fragment opens the query.
            string today = DateTime.Today.ToString("yyyy-MM-dd"), day = "&startTime=" + today + "&endTime=" + today + " 23:59:59";
            Readings(f, (today + " 00:30:00", 10), (today + " 01:30:00", 30));
            int area = MeteringArea(Unique("计量区"));
            // p is bound to the area as its least favourable point; the answer to the bind is not
            // checked here.
            Post("BindSensorToArea", "[{\"areaId\":" + area + ",\"sensorID\":\"" + p + "\",\"SensorType\":\"压力计\",\"type\":\"最不利点\"}]");

            // The alarm analysis by station type counts the two sensors of this unique type.
            Assert.That((int)GetAs(me, "scada/alarmAnalysis?" + day.Substring(1))["getMe"].Single(a => (string)a["name"] == typeName)["sensorCount"], Is.EqualTo(2));
            // 20 is both f's current value and the mean of its two readings, (10 + 30) / 2.
            Assert.That((double)GetAs(me, "getFlowTodays?stationNames=" + E(name) + "&sensorTypeNames=" + E("瞬时流量") + "&stationTypeNames=" + E(typeName) + "&stime=" + today + "&etime=" + today + " 23:59:59")["data"].Single()["value"], Is.EqualTo(20));
            // The value is rounded to the digits of the sensor type, which other fixtures' syncs may have made before.
            Assert.That(double.Parse((string)GetAs(me, "GetReportDataByDateType?area=&stationTypeName=" + E(typeName) + "&stationName=" + E(name) + "&sensorTypeName=" + E("瞬时流量") + day + "&flag=0")["getMe"].Single()["sensorItems"].Single()["Value"].Single()["lastValue"]), Is.EqualTo(20));
            // The strIDs pair "station:sensor" limits the tip to p alone.
            Assert.That(GetAs(me, "GetRealTimeScadaForTipForCompany?strIDs=" + station + ":" + p)["sensorList"].Single()["Value"].SelectMany(v => v["sensorItemList"]).Select(x => (string)x["sensorID"]), Is.EqualTo(new[] { p }));
            Assert.That(GetAs(me, "GetHistoryDMA?sensorID=" + f + day)["historyItemList"].Select(h => (double)h["value"]), Is.EqualTo(new[] { 10.0, 30.0 }));
            // The area's bound gage above its limit is among the alarms.
            Assert.That((string)GetAs(me, "GetAlarmList?pageSize=100000&pageIndex=1")["getMe"].Single(a => (string)a["id"] == p)["flag"], Is.EqualTo("2"));
            // abc with a=2 and b=3 answers 5.
            Assert.That(GetAsText(me, "abc?a=2&b=3"), Is.EqualTo("5"));
            // A table name that no table has is refused with 1001.
            Assert.That((string)GetAs(me, "GetNullField?numbering=1&tableName=" + Unique("x"))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void AnAreasInletGivesItsNightMinimumAndFlowHistory()
        {
            int area = MeteringArea(Unique("计量区"));
            string flow = Sensor(Station(Unique("站"), "管网监测点"), "瞬时流量", 5);
            // The instantaneous flow sensor is bound as the area's inlet.
            Assert.That((string)Post("BindSensorToArea", "[{\"areaId\":" + area + ",\"sensorID\":\"" + flow + "\",\"SensorType\":\"流量计\",\"type\":\"入口\",\"FlowType\":\"瞬时\"}]")["statusCode"], Is.EqualTo("0000"));
            // History at 02:30 (5), 03:00 (3) and 12:00 (9). The night minimum of 3 is reported
            // under 入口, with the day as its time.
            foreach (var (time, value) in new[] { ("2025-05-03 02:30:00", 5.0), ("2025-05-03 03:00:00", 3.0), ("2025-05-03 12:00:00", 9.0) })
                WorkflowData.Execute("INSERT INTO SensorHistory (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", flow, time, value);
            JToken night = Get("GetNightMinFlow?areaId=" + area + "&stdate=2025-05-03&enddate=2025-05-03")["getMe"].Single();
            Assert.That((string)night["category"] + ":" + string.Join(",", night["list"].Select(v => (string)v["time"] + "=" + (double)v["value"])), Is.EqualTo("入口:2025-05-03=3"));
            // Unknown area 999999 gets 400.
            Assert.That((string)Get("GetNightMinFlow?areaId=999999&stdate=&enddate=")["say"]["statusCode"], Is.EqualTo("400"));
            // The inlet's flows of the days asked (a day to come reads as this week).
            Assert.That(Get("GetDMAHistoryFlow?areaId=" + area + "&stdate=2025-05-03&enddate=2025-05-03")["getMe"].Select(v => (double)v["value"]), Is.EqualTo(new[] { 5.0, 3.0, 9.0 }));
            Assert.That((string)Get("GetDMAHistoryFlow?areaId=x&stdate=&enddate=")["say"]["statusCode"], Is.EqualTo("400"));

            // A meter of the area found abnormal on a day, with its use of the days.
            string meter = Unique("M");
            int user = Ids.Next(100000, 900000);
            // The meter joins the area through the area ID stored as text. It gets a zero-use
            // abnormal record the day before the readings and 12.5 of use over the days asked. A
            // month with no records gets an empty list.
            WorkflowData.Execute("INSERT INTO WaterMeterInfo (USERID, MeterID, AreaID, Model, Caliber) VALUES (@p0, @p1, @p2, 'LXS', 'DN20')", user, meter, area.ToString());
            WorkflowData.Execute("INSERT INTO AbnormalMeterHistory (MeterID, State, Suggest, Date) VALUES (@p0, N'零水量', N'检查水表', '2025-05-02 00:00:00')", meter);
            WorkflowData.Execute("INSERT INTO WaterUseHistory (UserID, WaterVolume, StartDate, EndDate) VALUES (@p0, 12.5, '2025-05-01', '2025-05-03')", user);
            JToken abnormal = Get("GetAbnormalMeters?areaId=" + area + "&stdate=2025-05-01&enddate=2025-05-03")["getMe"].Single();
            Assert.That((string)abnormal["meterid"] + "," + (string)abnormal["state"] + "," + (double)abnormal["usage"], Is.EqualTo(meter + ",零水量,12.5"));
            Assert.That(Get("GetAbnormalMeters?areaId=" + area + "&stdate=2025-04-01&enddate=2025-04-30")["getMe"], Is.Empty);

            // The pressure map: the least favourable point's pressures of the hours asked, with the area's least service pressure.
            WorkflowData.Execute("UPDATE CIV_DMA_AREA SET 最小服务压力 = 0.2 WHERE ID = @p0", area);
            // A second station's gage is bound as the least favourable point next to the area's
            // minimum of 0.2.
            string gage = Sensor(Station(Unique("站"), "管网监测点"), "管网压力", 0.3);
            Post("BindSensorToArea", "[{\"areaId\":" + area + ",\"sensorID\":\"" + gage + "\",\"SensorType\":\"压力计\",\"type\":\"最不利点\"}]");
            // The gage reads 0.25 on the day asked and 0.15 on the next. The map for the day asked
            // gives minimum 0.2 and the single weak-point value 0.25, and no entry pressures,
            // since no inlet gage is bound.
            WorkflowData.Execute("INSERT INTO SensorHistory (SensorID, PT, PV) VALUES (@p0, '2025-05-03 08:00:00', 0.25), (@p0, '2025-05-04 08:00:00', 0.15)", gage);
            JToken map = Get("GetDMAOperPressureMap?areaId=" + area + "&sttime=" + E("2025-05-03 00:00:00") + "&endtime=" + E("2025-05-03 23:59:59"))["getMe"].Single();
            Assert.That((double)map["minPressure"] + ":" + string.Join(",", map["weakPressure"].Select(v => (double)v["value"])) + ":" + map["entryPressure"].Count(), Is.EqualTo("0.2:0.25:0"));
            // An area ID that is not a number gets 400.
            Assert.That((string)Get("GetDMAOperPressureMap?areaId=x&sttime=&endtime=")["say"]["statusCode"], Is.EqualTo("400"));
        }

        [Test]
        public void MetersAreBoundToAreasAndFoundByTheirBinding()
        {
            int area = MeteringArea(Unique("计量区"));
            // Two meter users with random nine-digit IDs and addresses, of which only the first
            // gets bound.
            string bound = Ids.Next(100000000, 900000000).ToString(), free = Ids.Next(100000000, 900000000).ToString();
            foreach (string user in new[] { bound, free })
                WorkflowData.Execute("INSERT INTO WaterMeterInfo (USERID, Address) VALUES (@p0, @p1)", user, "路" + user);
            Assert.That((string)Post("BindUserToArea", "[{\"userid\":\"" + bound + "\",\"operType\":\"add\",\"areaId\":" + area + "}]")["statusCode"], Is.EqualTo("0000"));
            // Only the bound user is listed as 已挂接 for the area, and the free one is found as 未挂接
            // by its ID as search text. An unknown user is refused with 1003.
            Assert.That(Get("queryBindUser?pageNumber=1&pageSize=10&queryState=" + E("已挂接") + "&id=0&userID=0&AreaID=" + area + "&queryInfo=&area=&areaInfo=&isPage=true")["getMe"].Select(u => (string)u["userID"]), Is.EqualTo(new[] { bound }));
            Assert.That(Get("queryBindUserID?pageNumber=1&pageSize=10&queryState=" + E("未挂接") + "&SensorID=0&queryContent=" + free + "&Type=&AreaID=0")["getMe"].Select(u => (string)u["userID"]), Is.EqualTo(new[] { free }));
            Assert.That((string)Post("BindUserToArea", "[{\"userid\":\"" + Unique("U") + "\",\"operType\":\"add\",\"areaId\":" + area + "}]")["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void ReportsAreCommentedAndLikedOnce()
        {
            int area = MeteringArea(Unique("计量区"));
            // The new comment's ID comes back in info and is used by the likes below.
            int comment = (int)Get("PostComment?areaId=" + area + "&reportTime=2031-06&commentText=" + E("夜间流量偏高") + "&commentTime=&commentName=" + E("张三") + "&commentId=")["info"];
            Assert.That((string)Get("GetComment?areaId=" + area + "&reportTime=2031-06&start=0&limit=10")["getMe"].Single()["commentText"], Is.EqualTo("夜间流量偏高"));
            string like = "{\"AreaId\":\"" + area + "\",\"ReportTime\":\"2031-06\",\"CommentId\":" + comment + ",\"CommentName\":\"李四\"}";
            // The same like twice: accepted, then refused with 1004. The like count stays at 1.
            Assert.That((string)Post("PostFabulous", like)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Post("PostFabulous", like)["statusCode"], Is.EqualTo("1004"));
            Assert.That((int)Get("GetFabulous?ReportTime=2031-06&AreaId=" + area + "&CommentId=" + comment)["getMe"].Single()["FabulousNum"], Is.EqualTo(1));
            // An unknown area is refused with 1003.
            Assert.That((string)Get("PostComment?areaId=999999&reportTime=2031-06&commentText=x&commentTime=&commentName=&commentId=")["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void ResearchReportsAreKeptUpPartByPart()
        {
            string number = Unique("DY");
            int user = Ids.Next(100000, 999999);
            Assert.That((string)Get("addResreachRecord?numbering=" + number + "&userId=" + user)["statusCode"], Is.EqualTo("0000"));
            // The same number again is refused with 1004.
            Assert.That((string)Get("addResreachRecord?numbering=" + number + "&userId=" + user)["statusCode"], Is.EqualTo("1004"));
            // A works row and a 取供售水量情况表 row under the number. The list shows that part as 未完成
            // until ChangeWCZTBySCID marks it 已完成, using the works ID and the table name.
            int works = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO 水厂基本情况调研表 (调研编号, 水厂名称) VALUES (@p0, '一水厂'); SELECT SCOPE_IDENTITY()", number));
            WorkflowData.Execute("INSERT INTO 取供售水量情况表 (水厂ID, 调研编号) VALUES (@p0, @p1)", works, number);
            Assert.That((string)Get("GetWaterWorkRecordList?CaseNo=" + number)["getMe"].Single()["QSSQK"], Is.EqualTo("未完成"));
            Assert.That((string)Get("ChangeWCZTBySCID?scID=" + works + "&numbering=" + number + "&tablename=" + E("取供售水量情况表"))["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("GetWaterWorkRecordList?CaseNo=" + number)["getMe"].Single()["QSSQK"], Is.EqualTo("已完成"));

            // The edited field comes back as a JSON string whose wczt holds 已完成, and ChangeTiJiao
            // sets shifou_TJ to 是.
            Assert.That((string)Get("editResreachRecord?numbering=" + number + "&wcqk=" + E("已完成") + "&fieldName=" + E("供水概况完成度"))["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("ChangeTiJiao?numbering=" + number)["statusCode"], Is.EqualTo("0000"));
            JToken record = Get("CheckResearchRecordByOID?userId=" + user)["getMe"].Single();
            Assert.That(((string)JObject.Parse((string)record["gongShuiGK_WCD"])["wczt"], (string)record["shifou_TJ"]), Is.EqualTo(("已完成", "是")));

            // IsHaveEvent answers 0 before GetDYBGEventInfo creates the event and 1 after.
            Assert.That((string)Get("IsHaveEvent?numbering=" + number + "&eventName=" + E("调研报告"))["getMe"][0], Is.EqualTo("0"));
            Assert.That((string)Get("GetDYBGEventInfo?departID=1&departName=" + E("调度中心") + "&ID=" + user + "&fullName=" + E("张三") + "&numbering=" + number + "&eventName=" + E("调研报告"))["departName"], Is.EqualTo("调度中心"));
            Assert.That((string)Get("IsHaveEvent?numbering=" + number + "&eventName=" + E("调研报告"))["getMe"][0], Is.EqualTo("1"));
            // The report file's path ends in ResearchReport/ followed by the number and .xls.
            Assert.That((string)Get("DownFile?numbering=" + number)["getMe"][0], Does.EndWith("/ResearchReport/" + number + ".xls"));

            // 调研记录表 as the table and ID as the field are both refused with 1001.
            Assert.That((string)Get("GetResearchTable?numbering=" + number + "&tableName=" + E("调研记录表"))["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)Get("editResreachRecord?numbering=" + number + "&wcqk=x&fieldName=ID")["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void GraphicsAreDrawnChangedAndErased()
        {
            string name = Unique("标绘");
            // A polygon of three points under a unique name; its new ID comes back in getMe.
            JToken added = Get("AddGraphicInfo?queryJson=" + E("{\"numbering\":\"A1\",\"type\":\"polygon\",\"geo\":\"1,1;2,2;3,1\",\"name\":\"" + name + "\"}"))["getMe"].Single();
            int id = (int)added["ID"];
            Assert.That((string)Get("EditGraphicInfo?queryJson=" + E("{\"ID\":" + id + ",\"geo\":\"1,1;2,2\",\"name\":\"" + name + "b\"}"))["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("GetGraphicInfo?ID=" + id)["getMe"].Single()["name"], Is.EqualTo(name + "b"));
            Assert.That((string)Get("DeleteGraphicInfo?ID=" + id)["statusCode"], Is.EqualTo("0000"));
            // A second delete is refused with 1003, and an added graphic with only a name with
            // 1001.
            Assert.That((string)Get("DeleteGraphicInfo?ID=" + id)["statusCode"], Is.EqualTo("1003"));
            Assert.That((string)Get("AddGraphicInfo?queryJson=" + E("{\"name\":\"x\"}"))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void RawBalanceFiguresAreSummedIntoTheAreasMonth()
        {
            string name = Unique("计量区");
            MeteringArea(name);
            // Raw rows for one unique area name: supply 1000, metered water of 600 billed and 100
            // free, and a leak loss of 200.
            foreach (var (kind, billing, water, loss) in new[] { ("供水", "", 1000.0, 0.0), ("计量", "计费", 600.0, 0.0), ("计量", "免费", 100.0, 0.0), ("漏失", "", 0.0, 200.0) })
                WorkflowData.Execute("INSERT INTO CIV_BALANCE_RAW (分类, 区域名称, 年月, 计费类型, 水量, 损失水量) VALUES (@p0, @p1, '2031-07', @p2, @p3, @p4)", kind, name, billing, water, loss);
            // The supply page gives 1000, and the billed filter gives one metered row.
            Assert.That((double)Get("GetWaterSupply?areaName=" + E(name) + "&type=&time=2031-07&pageSize=10&pageIndex=1")["getMe"].Single()["allSupplyValue"], Is.EqualTo(1000));
            Assert.That(Get("GetWaterMeasure?areaName=" + E(name) + "&billingType=" + E("计费") + "&meteringType=&time=2031-07&pageSize=10&pageIndex=1")["getMe"].Count(), Is.EqualTo(1));
            Assert.That((bool)Get("CalcBalanceRawData")["getMe"][0], Is.True);
            JToken balance = Get("GetBalanceCalcShowData?areaName=" + E(name) + "&time=2031-07")["getMe"].Single();
            // After CalcBalanceRawData, registered water is 600 + 100 = 700, all leakage 1000 −
            // 700 = 300, and loss 200.
            Assert.That(((double)balance["registerWater"], (double)balance["allLeakWater"], (double)balance["lossWater"]), Is.EqualTo((700.0, 300.0, 200.0)));
            Assert.That((bool)Get("InsertInitStaticData")["getMe"][0], Is.True);
            // InsertInitStaticData writes five rows for this area in the current month.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_BALANCE_RAW WHERE 区域名称 = @p0 AND 年月 = @p1", name, DateTime.Today.ToString("yyyy-MM"))), Is.EqualTo(5));
            // An unknown area is refused with 1001.
            Assert.That((string)Get("GetBalanceCalcShowData?areaName=" + E(Unique("区")) + "&time=2031-07")["say"]["statusCode"], Is.EqualTo("1001"));

            // The losses by kind: leaks and other losses by their type, the meters' errors by the residents' type.
            string kinds = "INSERT INTO CIV_BALANCE_RAW (分类, 区域名称, 年月, 类型, 居民类型, 水量, 损失水量) VALUES (@p0, @p1, '2031-08', @p2, @p3, @p4, @p5)";
            // In the following month: leaks of 30 and 40 of two types, a meter error of 5 for 居民,
            // and another loss of 7.
            WorkflowData.Execute(kinds, "漏失", name, "明漏", "", 0, 30);
            WorkflowData.Execute(kinds, "漏失", name, "暗漏", "", 0, 40);
            WorkflowData.Execute(kinds, "表具误差", name, "", "居民", 500, 5);
            WorkflowData.Execute(kinds, "其他损失", name, "冲洗", "", 0, 7);
            string page = "?areaName=" + E(name) + "&time=2031-08&pageSize=10&pageIndex=1&type=";
            // Without a type both leaks are listed; with 暗漏 only 40. The meter error exists for 居民
            // but not for 非居民.
            Assert.That(Get("GetWaterLeakage" + page)["getMe"].Select(l => (double)l["leakageWater"]), Is.EquivalentTo(new[] { 30.0, 40.0 }));
            Assert.That(Get("GetWaterLeakage" + page + E("暗漏"))["getMe"].Select(l => (double)l["leakageWater"]), Is.EqualTo(new[] { 40.0 }));
            Assert.That((double)Get("GetWateMeterDeviation" + page + E("居民"))["getMe"].Single()["lossWater"], Is.EqualTo(5));
            Assert.That(Get("GetWateMeterDeviation" + page + E("非居民"))["getMe"], Is.Empty);
            Assert.That((double)Get("GetOtherLosed" + page)["getMe"].Single()["losedWater"], Is.EqualTo(7));
        }

        [Test]
        public void SceneVideosLabelsScenesAndFloorsAreKept()
        {
            // type holds the new station's ID; typeId is its station type's ID, read back from
            // Station.
            string type = Station(Unique("站"), Unique("水厂")).ToString();
            string typeId = WorkflowData.Scalar("SELECT StationTypeID FROM Station WHERE ID = @p0", int.Parse(type)).ToString();
            string video = Unique("视频");
            Assert.That((bool)Get("AddVideo?name=" + E(video) + "&link=rtsp://cam&x=1&y=2&z=3&stationTypeID=" + typeId)["success"], Is.True);
            Assert.That((bool)Get("AddLabel?name=" + E(Unique("标记")) + "&x=1&y=2&z=3&remarks=&imgUrl=&stationTypeID=" + typeId + "&viewParam=&isRotate=0")["success"], Is.True);
            // The combined list holds exactly one video and one label for this type.
            Assert.That(Get("GetVideoAndLabelList?stationTypeID=" + typeId)["data"].Select(i => (string)i["type"]), Is.EquivalentTo(new[] { "video", "label" }));

            string scene = Unique("景点");
            string points = "[{\"name\":\"p1\",\"viewParam\":\"v\",\"jumpTime\":\"3\",\"isRotate\":0,\"isSnow\":0,\"imgUrl\":\"\",\"stationTypeID\":\"" + typeId + "\"}]";
            // The scene's point data is a JSON array of one point, so its list shows p1 and its
            // count is 1.
            Assert.That((bool)Get("AddScene?name=" + E(scene) + "&pointData=" + E(points))["success"], Is.True);
            Assert.That((string)Get("GetScenePointList?sceneName=" + E(scene))["data"].Single()["name"], Is.EqualTo("p1"));
            Assert.That((int)Get("GetSceneList?name=" + E(scene))["data"].Single()["count"], Is.EqualTo(1));
            Assert.That((bool)Get("AddFloorDetail?floorName=" + E(Unique("楼层")) + "&floorViewParam=v&subItems=[]")["success"], Is.True);
            // An empty scene name is refused with -1000.
            Assert.That((string)Get("AddScene?name=&pointData=[]")["statusCode"], Is.EqualTo("-1000"));

            string picture = Unique("工艺图") + ".svg";
            // The picture is written under CityTemp/default/GongYiTu two levels above the test
            // directory and read back as bytes through GetGongYiTu/ plus its name. A name with no
            // file gets HTTP 404.
            string folder = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "GongYiTu"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, picture), "<svg/>");
            Assert.That(System.Text.Encoding.UTF8.GetString(Site.GetBytes(Service + "GetGongYiTu/" + E(picture))), Is.EqualTo("<svg/>"));
            using (var missing = Site.Send("GET", Service + "GetGongYiTu/" + E(Unique("x") + ".svg")))
                Assert.That((int)missing.StatusCode, Is.EqualTo(404));
        }

        [Test]
        public void KingScadaTagsAreReadFromTheBroker()
        {
            // One tag with ID 7 and a current double value of 0.42, served by a ScadaBroker on
            // port 8125 only inside the using block.
            var tags = new List<BrkTagBasicInfo> { new BrkTagBasicInfo { TagID = 7, TagName = "PUMP7.PRESSURE", TagComment = "七号泵出口压力", TagDataType = 5 } };
            var value = new BrkTagData { QualityStamp = 192, TimeStamp = ConvertHelper.BrkFileTimeFromDateTime(new DateTime(2031, 5, 6, 7, 8, 9, DateTimeKind.Utc)) };
            value.FieldValue.r8Val = 0.42;
            using (new ScadaBroker(8125, "scada", "scada-key", tags, new Dictionary<int, BrkTagData> { { 7, value } }))
            {
                Assert.That((string)Get("GetKingScadaTags")["getMe"].Single()["TagName"], Is.EqualTo("PUMP7.PRESSURE"));
                // The value answers as 0.42 both by tag name and by tag ID. An unknown name gets
                // 1007.
                Assert.That((string)Get("GetKingScadaTagsRealTimeDatasByTagNames?tagNames=PUMP7.PRESSURE")["getMe"].Single()["strTagValue"], Is.EqualTo("0.42"));
                Assert.That((string)Get("GetKingScadaTagsRealTimeDatas?tagIds=7")["getMe"].Single()["strTagValue"], Is.EqualTo("0.42"));
                Assert.That((string)Get("GetKingScadaTagsRealTimeDatasByTagNames?tagNames=NOSUCH")["say"]["statusCode"], Is.EqualTo("1007"));
            }
            // Once the broker is disposed, the tag list gets 1005.
            Assert.That((string)Get("GetKingScadaTags")["say"]["statusCode"], Is.EqualTo("1005"));
        }

        [Test]
        public void StationsSensorsAndSuppliesAreCounted()
        {
            string type = Unique("水厂");
            int station = Station(Unique("站"), type);
            // The cumulative meter at 160 has no limits, while the pressure sensor at 0.9 is over
            // its upper limit 0.5. Both are granted.
            string meter = Sensor(station, "累计流量", 160);
            string me = Grant(meter, Sensor(station, "出厂压力", 0.9, 0.5));
            Readings(meter, (Today("00:00:00"), 100), (Today("02:00:00"), 130));
            Assert.That((string)GetAs(me, "GetStationCount?area=&stationTypeNames=" + E(type))["data"][0][type], Is.EqualTo("1"));
            // Sensor counts by alarm code: one sensor with 0 and one with 2.
            Assert.That(GetAs(me, "GetSensorCount?stationTypeNames=" + E(type) + "&sensorTypeNames=")["data"].ToDictionary(c => (string)c["alarm"], c => (string)c["count"]),
                Is.EquivalentTo(new Dictionary<string, string> { { "0", "1" }, { "2", "1" } }));
            JToken online = GetAs(me, "GetOnlineSensorCount?sensorTypes=&groupField=stationTypeName")["getMe"].Single(c => (string)c["name"] == type);
            Assert.That((int)online["sensorCount"], Is.EqualTo(2));
            JToken supply = GetAs(me, "GetSupplyWaterData?stationNames=" + E((string)WorkflowData.Scalar("SELECT Name FROM Station WHERE ID = @p0", station)) + "&sensorTypeNames=" + E("累计流量") + "&startTime=" + E(Today("00:00:00")) + "&endTime=" + E(Today("23:59:59")));
            // errMsg becomes the failure message when the status is wrong.
            Assert.That((string)supply["say"]["statusCode"], Is.EqualTo("0000"), (string)supply["say"]["errMsg"]);
            // Without stations or sensor types, the answer must not be a success.
            Assert.That((string)Get("GetSupplyWaterData?stationNames=&sensorTypeNames=&startTime=2019-01-01&endTime=2019-01-02")["say"]["statusCode"], Is.Not.EqualTo("0000"));
        }

        [Test]
        public void MonitorReportsAndSensorHistoryArePagedFromTheDayTables()
        {
            string name = Unique("站"), type = Unique("监测点");
            string sensor = Sensor(Station(name, type), "管网压力", 0.35, 0.5, 0.2);
            // Three readings today, at 01:00, 02:00 and 03:00.
            Readings(sensor, (Today("01:00:00"), 0.31), (Today("02:00:00"), 0.33), (Today("03:00:00"), 0.35));
            string me = Grant(sensor);
            JToken monitor = GetAs(me, "scada/getMonitorData?area=&stationName=" + E(name) + "&pageSize=10&pageIndex=1&sensorTypes=&hideMaxMinAver=&stationTypes=")["getMe"].Single();
            Assert.That((string)monitor["sensorItems"][0]["Value"][0]["sensorID"], Is.EqualTo(sensor));
            JToken history = GetAs(me, "GetSensorHistory?stationTypeName=" + E(type) + "&stationName=" + E(name) + "&sensorTypeName=&sensorName=&stime=" + E(Today("00:00:00")) + "&etime=" + E(Today("23:59:59")) + "&start=0&limit=2");
            // With start 0 and limit 2, the three readings give a total of 3 and a page of 2.
            Assert.That(((int)history["totalProperty"], history["root"].Count()), Is.EqualTo((3, 2)));
            Assert.That((string)GetAs(me, "GetHistoryDataBysensorType?area=&stationTypeName=" + E(type) + "&stationName=" + E(name) + "&sensorTypeName=" + E("管网压力") + "&startTime=" + E(Today("00:00:00")) + "&endTime=" + E(Today("23:59:59")) + "&flag=1")["say"]["statusCode"], Is.EqualTo("0000"));
            // A day without readings gets a total of 0.
            Assert.That((int)Get("GetSensorHistory?stationTypeName=" + E(type) + "&stationName=" + E(name) + "&sensorTypeName=&sensorName=&stime=2019-01-01&etime=2019-01-01&start=0&limit=2")["totalProperty"], Is.EqualTo(0));
        }

        [Test]
        public void ScadaAreasGatherTheStationsInTheirPolygon()
        {
            // type holds the new station's ID; the station sits at 1.5, 2.5.
            string type = Station(Unique("站"), Unique("水厂")).ToString();
            string typeId = WorkflowData.Scalar("SELECT StationTypeID FROM Station WHERE ID = @p0", int.Parse(type)).ToString();
            // A square from 0 to 10 contains the station at (1.5, 2.5), so the new area lists it
            // as its ID followed by a trailing comma.
            string polygon = "{\"rings\":[[[0,0],[10,0],[10,10],[0,10]]]}";
            JToken added = Get("AddScadaArea?Name=" + E(Unique("片区")) + "&areaPolygon=" + E(polygon) + "&stationTypeIDs=" + typeId)["getMe"].Single();
            int id = (int)added["ID"];
            Assert.That((string)added["StationIDs"], Is.EqualTo(type + ","));
            Assert.That(Get("FetchScadaAreaList?stationTypeIDs=" + typeId)["getMe"].Select(a => (int)a["ID"]), Does.Contain(id));
            // Replacing every 10 with 1 shrinks the square to 0–1, which leaves (1.5, 2.5)
            // outside, so StationIDs becomes empty.
            Assert.That((string)Get("EditScadaArea?ID=" + id + "&areaName=x&areaPolygon=" + E(polygon.Replace("10", "1")) + "&stationTypeIDs=" + typeId)["getMe"].Single()["StationIDs"], Is.EqualTo(""));
            // The delete is a form POST; a polygon of "x" is not accepted.
            Assert.That((string)Post("DeleteScadaArea", "ID=" + id, "application/x-www-form-urlencoded")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("AddScadaArea?Name=x&areaPolygon=x&stationTypeIDs=")["say"]["statusCode"], Is.Not.EqualTo("0000"));
        }

        [Test]
        public void StationScenesKeepPlacesFloorsStructuresAndPipes()
        {
            int station = Station(Unique("站"), "水厂");
            string sensor = Sensor(station, "出厂压力", 0.4);
            Assert.That((bool)Get("scada/updateStationPosition?ID=" + station + "&x=1&y=2&z=3&insideViewParam=v")["success"], Is.True);
            Assert.That((bool)Get("scada/UpdateSensorPosition?ID=" + sensor + "&x=4&y=5&z=6")["success"], Is.True);
            // The sensor's new Z of 6 is read back from the database.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT Z FROM Sensor WHERE ID = @p0", sensor)), Is.EqualTo(6));
            // A division with one end point and this sensor. It is read back, deleted by its ID,
            // and the list is then empty.
            Assert.That((bool)Get("scada/EditSensorDivision?ID=&stationID=" + station + "&name=" + E("一层") + "&endPoints=" + E("[{\"x\":\"0\",\"y\":\"0\",\"z\":\"0\"}]") + "&panelHeight=1&heightOffset=0&followCamera=0&sensorIDs=" + sensor)["success"], Is.True);
            string floor = (string)Get("scada/GetSensorDivision?stationID=" + station)["data"].Single()["ID"];
            Assert.That((bool)Get("DeleteSensorDivision?ID=" + floor)["success"], Is.True);
            Assert.That(Get("scada/GetSensorDivision?stationID=" + station)["data"], Is.Empty);
            Assert.That((bool)Get("SetStructureData?ID=&stationID=" + station + "&structureName=" + E("清水池") + "&structureView=v&structurePosition=p&rooms=[]")["success"], Is.True);
            Assert.That((string)Get("GetStructureData?stationID=" + station)["data"].Single()["structureName"], Is.EqualTo("清水池"));
            Assert.That((bool)Get("SetPipeLineData?ID=&name=" + E("出厂管") + "&positions=1,2;3,4&type=supply&sensorID=" + sensor + "&heightOffset=0.5")["success"], Is.True);
            // Pipelines are listed without an ID filter, so this one is picked out by its sensor.
            Assert.That(Get("GetPipeLineData?ID=")["data"].Count(p => (string)p["sensorID"] == sensor), Is.EqualTo(1));
            Assert.That((bool)Get("DeletePipeLineData?ID=" + Get("GetPipeLineData?ID=")["data"].Single(p => (string)p["sensorID"] == sensor)["ID"])["success"], Is.True);
            Assert.That(Get("GetPipeLineData?ID=")["data"].Count(p => (string)p["sensorID"] == sensor), Is.EqualTo(0));
            string area = Unique("区域");
            Assert.That((bool)Get("AddArea?name=" + E(area) + "&level=1&color=red&alpha=0.5&geometry=1,1;2,2&parentID=-1&viewParam=&linkArea=")["success"], Is.True);
            Assert.That((string)Get("GetAreaList?name=" + E(area) + "&level=")["data"].Single()["name"], Is.EqualTo(area));
            // A division with end points "0,0", which is not a JSON list, and no sensors. After
            // it, reading the station's divisions answers -1002.
            Get("scada/EditSensorDivision?ID=&stationID=" + station + "&name=x&endPoints=0,0&panelHeight=1&heightOffset=0&followCamera=0&sensorIDs=");
            Assert.That((string)Get("scada/GetSensorDivision?stationID=" + station)["statusCode"], Is.EqualTo("-1002"));
        }

        [Test]
        public void SceneItemsAreEditedAndDeleted()
        {
            // A random number used as the station type ID; no type row is made for it.
            string typeId = Ids.Next(100000, 900000).ToString();
            // AddVideo answers the new ID in data.
            string video = (string)Get("AddVideo?name=" + E(Unique("视频")) + "&link=rtsp://a&x=1&y=2&z=3&stationTypeID=" + typeId)["data"];
            Assert.That((bool)Get("EditVideo?ID=" + video + "&name=" + E("新视频") + "&link=rtsp://b&x=1&y=2&z=3&stationTypeID=" + typeId)["success"], Is.True);
            Assert.That((string)Get("GetVideoList")["data"].Single(v => (string)v["ID"] == video)["link"], Is.EqualTo("rtsp://b"));
            Assert.That((bool)Get("DeleteVideo?ID=" + video)["success"], Is.True);
            Assert.That(Get("GetVideoList")["data"].Where(v => (string)v["ID"] == video), Is.Empty);

            string label = (string)Get("AddLabel?name=" + E(Unique("标记")) + "&x=1&y=2&z=3&remarks=&imgUrl=&stationTypeID=" + typeId + "&viewParam=&isRotate=0")["data"];
            Assert.That((bool)Get("EditLabel?ID=" + label + "&name=n&x=1&y=2&z=3&remarks=" + E("改过") + "&imgUrl=&stationTypeID=" + typeId + "&viewParam=&isRotate=1")["success"], Is.True);
            Assert.That((string)Get("GetLabelList")["data"].Single(v => (string)v["ID"] == label)["remarks"], Is.EqualTo("改过"));
            Assert.That((bool)Get("DeleteLabel?ID=" + label)["success"], Is.True);
            Assert.That(Get("GetLabelList")["data"].Where(v => (string)v["ID"] == label), Is.Empty);

            string scene = Unique("景点");
            string points = "[{\"name\":\"p1\",\"viewParam\":\"v\",\"jumpTime\":\"3\",\"isRotate\":0,\"isSnow\":0,\"imgUrl\":\"\",\"stationTypeID\":\"" + typeId + "\"}]";
            Get("AddScene?name=" + E(scene) + "&pointData=" + E(points));
            string sceneId = (string)Get("GetSceneList?name=" + E(scene))["data"].Single()["ID"];
            string point = (string)Get("AddScenePoint?name=p2&sceneID=" + sceneId + "&viewParam=v&jumpTime=5&isRotate=0&isSnow=0&imgUrl=&stationTypeID=" + typeId + "&baseMapName=&flowLayerNames=&baseMapOpacity=1")["data"];
            Assert.That(Get("GetScenePointList?sceneName=" + E(scene))["data"].Select(v => (string)v["name"]), Is.EquivalentTo(new[] { "p1", "p2" }));
            // The p2 point's ID is read again from the scene's list and used for the edit.
            point = (string)Get("GetScenePointList?sceneName=" + E(scene))["data"].Single(v => (string)v["name"] == "p2")["ID"];
            Assert.That((bool)Get("EditScenePoint?ID=" + point + "&name=p3&viewParam=v&jumpTime=5&isRotate=0&isSnow=0&imgUrl=&stationTypeID=" + typeId + "&baseMapName=&flowLayerNames=&baseMapOpacity=1")["success"], Is.True);
            Assert.That((bool)Get("DeleteScenePoint?ID=" + Get("GetScenePointList?sceneName=" + E(scene))["data"].Single(v => (string)v["name"] == "p1")["ID"])["success"], Is.True);
            // p2 renamed p3 and p1 deleted leave p3 alone.
            Assert.That(Get("GetScenePointList?sceneName=" + E(scene))["data"].Select(v => (string)v["name"]), Is.EqualTo(new[] { "p3" }));
            // Edited with its points: the one named by its ID kept, one of no such ID added.
            string renamed = Unique("景点");
            string kept = (string)Get("GetScenePointList?sceneName=" + E(scene))["data"].Single()["ID"];
            // Built from the one-point array: the kept point under its listed ID renamed p3, and a
            // copy with the ID "new" named p4. After the edit the scene holds p3 and p4.
            string edited = "[" + points.Trim('[', ']').Replace("{", "{\"ID\":\"" + kept + "\",").Replace("p1", "p3") + "," + points.Trim('[', ']').Replace("{", "{\"ID\":\"new\",").Replace("p1", "p4") + "]";
            Assert.That((bool)Get("EditScene?ID=" + sceneId + "&name=" + E(renamed) + "&pointData=" + E(edited))["success"], Is.True);
            Assert.That(Get("GetSceneList?name=" + E(renamed))["data"].Single()["pointData"].Select(v => (string)v["name"]), Is.EquivalentTo(new[] { "p3", "p4" }));
            Assert.That((bool)Get("DeleteScene?ID=" + sceneId)["success"], Is.True);
            Assert.That(Get("GetSceneList?name=" + E(renamed))["data"], Is.Empty);

            string floorName = Unique("楼层");
            Get("AddFloorDetail?floorName=" + E(floorName) + "&floorViewParam=v&subItems=[]");
            // Floors are listed together, so this one is picked out by its unique name.
            string floor = (string)Get("GetFloorDetails")["data"].Single(f => (string)f["floorName"] == floorName)["ID"];
            Assert.That((bool)Get("EditFloorDetail?ID=" + floor + "&floorName=" + E(floorName) + "&floorViewParam=w&subItems=[]")["success"], Is.True);
            Assert.That((string)Get("GetFloorDetails")["data"].Single(f => (string)f["ID"] == floor)["floorViewParam"], Is.EqualTo("w"));
            Assert.That((bool)Get("DeleteFloorDetail?ID=" + floor)["success"], Is.True);
            Assert.That(Get("GetFloorDetails")["data"].Where(f => (string)f["ID"] == floor), Is.Empty);

            string area = Unique("区域");
            Get("AddArea?name=" + E(area) + "&level=1&color=red&alpha=0.5&geometry=1,1&parentID=-1&viewParam=&linkArea=");
            string areaId = (string)Get("GetAreaList?name=" + E(area) + "&level=")["data"].Single()["ID"];
            Assert.That((bool)Get("EditArea?ID=" + areaId + "&name=" + E(area) + "&level=1&color=blue&alpha=0.5&geometry=1,1&viewParam=&linkArea=")["success"], Is.True);
            Assert.That((string)Get("GetAreaList?name=" + E(area) + "&level=")["data"].Single()["color"], Is.EqualTo("blue"));
            Assert.That((bool)Get("DeleteArea?ID=" + areaId)["success"], Is.True);
            Assert.That(Get("GetAreaList?name=" + E(area) + "&level=")["data"], Is.Empty);

            int station = Station(Unique("站"), "水厂");
            Get("SetStructureData?ID=&stationID=" + station + "&structureName=" + E("清水池") + "&structureView=v&structurePosition=p&rooms=[]");
            string structure = (string)Get("GetStructureData?stationID=" + station)["data"].Single()["ID"];
            Assert.That((bool)Get("DeleteStructureData?ID=" + structure)["success"], Is.True);
            Assert.That(Get("GetStructureData?stationID=" + station)["data"], Is.Empty);
        }

        [Test]
        public void ScenesWithoutPointsAndChildAreasAreListed()
        {
            // A scene of no points is listed with no points.
            string scene = Unique("景点");
            // An empty point array is accepted. The scene lists a count of 0 and an empty
            // pointData.
            Assert.That((bool)Get("AddScene?name=" + E(scene) + "&pointData=[]")["success"], Is.True);
            JToken listed = Get("GetSceneList?name=" + E(scene))["data"].Single();
            Assert.That((int)listed["count"], Is.EqualTo(0));
            Assert.That(listed["pointData"], Is.Empty);
            Assert.That(Get("GetScenePointList?sceneName=" + E(scene))["data"], Is.Empty);

            // An area found by its name though its parent is not.
            string parent = Unique("区域"), child = Unique("区域");
            Get("AddArea?name=" + E(parent) + "&level=1&color=red&alpha=0.5&geometry=1,1&parentID=-1&viewParam=&linkArea=");
            string parentId = (string)Get("GetAreaList?name=" + E(parent) + "&level=")["data"].Single()["ID"];
            Get("AddArea?name=" + E(child) + "&level=2&color=red&alpha=0.5&geometry=1,1&parentID=" + parentId + "&viewParam=&linkArea=");
            // The child area is found by its own name.
            Assert.That(Get("GetAreaList?name=" + E(child) + "&level=")["data"].Select(a => (string)a["name"]), Is.EqualTo(new[] { child }));
        }

        [Test]
        public void AWeeksReportAndTheTipsOfAStationAreRead()
        {
            string typeName = Unique("站型"), name = Unique("站");
            int station = Station(name, typeName);
            // f has no current value, so the report can only read its cached hourly row: 7 at
            // 08:00 on the second of the four days asked.
            string f = Sensor(station, "瞬时流量", null), p = Sensor(station, "出厂压力", 0.4);
            string me = Grant(f, p);
            WorkflowData.Execute("INSERT INTO hourcachedata (SensorID, PT, PV) VALUES (@p0, '2041-03-02 08:00:00', 7)", f);
            JToken report = GetAs(me, "GetReportDataByDateType?area=&stationTypeName=" + E(typeName) + "&stationName=" + E(name) + "&sensorTypeName=" + E("瞬时流量") + "&startTime=2041-03-01&endTime=2041-03-04&flag=0");
            Assert.That(report["getMe"].Single()["sensorItems"].Single()["Value"].Single()["historyItemList"].Select(h => (double)h["value"]), Is.EqualTo(new[] { 7.0 }), report.ToString());
            Assert.That((bool)GetAs(me, "GetRealTimeScadaForTipForCompany?strIDs=" + station + ":" + p)["success"], Is.True);
        }

        [Test]
        public void GridSchemesMovedKeepTheOrderOfOthers()
        {
            // A random group number with no group row.
            int group = Ids.Next(100000, 900000);
            var ids = new List<int>();
            foreach (string grid in new[] { Unique("网格"), Unique("网格") })
            {
                // Both schemes start outside any group (groupId -1), and their IDs are read back
                // by name.
                Post("gridscheme/add", "name=" + E(grid) + "&grid=" + E("[[1,2]]") + "&groupId=-1", "text/plain");
                ids.Add((int)Get("gridscheme/" + E(grid))["id"]);
            }
            // The first move puts both IDs into the group's order. The second names only the
            // second scheme, after which the first is expected at OrderID 2.
            Assert.That(Post("gridscheme/move", "id=" + ids[0] + "&groupId=" + group + "&orderIds=" + ids[0] + "," + ids[1], "text/plain").Value<bool>(), Is.True);
            Assert.That(Post("gridscheme/move", "id=" + ids[1] + "&groupId=" + group + "&orderIds=" + ids[1], "text/plain").Value<bool>(), Is.True);
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT OrderID FROM CIV_GRIDSCHEME WHERE ID = @p0", ids[0])), Is.EqualTo(2));
        }

        [Test]
        public void FactoriesShowTheirSuppliesAndSensors()
        {
            int station = Station(Unique("站"), "水厂");
            string meter = Sensor(station, "累计流量", 160);
            string flow = Sensor(station, "瞬时流量", 20);
            string day = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd");
            // The meter's cached hourly values: 100 at midnight, 150 at 23:00 and 160 at the next
            // midnight. The day's supply of 60 is 160 − 100, taken between the two midnights
            // rather than 150 − 100.
            foreach (var (hour, value) in new[] { (0, 100.0), (23, 150.0), (24, 160.0) })
                WorkflowData.Execute("INSERT INTO hourcachedata (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", meter, DateTime.Parse(day).AddHours(hour), value);
            JToken supply = Get("getFactoryWaterSupply?type=day&stationID=" + station + "&startTime=" + day + "&endTime=" + DateTime.Parse(day).AddDays(1).ToString("yyyy-MM-dd"));
            Assert.That((double)supply["data"].Single(d => (string)d["time"] == day)["value"], Is.EqualTo(60));
            // Today's readings of the flow sensor at 01:00 and 23:59:59.
            Readings(flow, (Today("01:00:00"), 18), (Today("23:59:59"), 20));
            // The factory's flow now against the day's latest readings (its own are the latest of the day table).
            Assert.That((string)Get("getFactoryMajorData?stationID=" + station)["statusCode"], Is.EqualTo("0000"));
            // With disabled sensors included, the station lists its two sensors.
            Assert.That(Get("getStationSensorData?stationTypeID=&hasDisable=true")["data"].Single(s => (string)s["id"] == station.ToString())["sensors"].Count(), Is.EqualTo(2));
            // Empty times are refused with -1001.
            Assert.That((string)Get("getFactoryWaterSupply?type=day&stationID=" + station + "&startTime=&endTime=")["statusCode"], Is.EqualTo("-1001"));
        }

        [Test]
        public void PumpStationsAreKeptWithTheirDtuRepairmenAndContacts()
        {
            string dtu = Unique("DTU"), other = Unique("DTU");
            foreach (string code in new[] { dtu, other })
                WorkflowData.Execute("INSERT INTO PandaDTU (终端登录号码, DTU厂家, 是否在线, 是否使用) VALUES (@p0, 'x', 1, 1)", code);
            // A repairman whose phone comes back in the pump station's info.
            int user = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_USERS (名称, 工号, PHONE) VALUES (@p0, 'g1', '13800000000'); SELECT SCOPE_IDENTITY()", Unique("维修")));
            string station = "{\"dtuCode\":\"" + dtu + "\",\"pumpName\":\"一号泵站\",\"repairMan\":[{\"userID\":\"" + user + "\"}],\"messageMan\":[]}";
            Assert.That((string)Post("AddPumpStation", "str=" + E(station), "application/x-www-form-urlencoded")["say"]["statusCode"], Is.EqualTo("0000"));
            JToken info = Get("GetMainPumpStationInfo?dtuCode=" + dtu)["getMe"].Single();
            Assert.That(((string)info["pumpName"], (string)info["repairMan"].Single()["userPhone"]), Is.EqualTo(("一号泵站", "13800000000")));
            // The DTU now in use drops out of the free list while the other stays in it.
            Assert.That(Get("GetAvailableDtuList").Select(d => (string)d["dtuCode"]).Where(d => d == dtu || d == other), Is.EqualTo(new[] { other }));
            Assert.That(Get("GetBasePumpStationList?userId=0")["getMe"].Count(p => (string)p["dtuCode"] == dtu), Is.EqualTo(1));
            // Form posts carry the station JSON in str. The edit renames it, and the delete leaves
            // nothing under the DTU.
            Assert.That((string)Post("EditPumpStation", "dtuCode=" + dtu + "&str=" + E(station.Replace("一号泵站", "二号泵站")), "application/x-www-form-urlencoded")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("GetMainPumpStationInfo?dtuCode=" + dtu)["getMe"].Single()["pumpName"], Is.EqualTo("二号泵站"));
            Assert.That((string)Get("DeletePumpStation?dtuCode=" + dtu)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetMainPumpStationInfo?dtuCode=" + dtu)["getMe"], Is.Empty);
            // A str of "x" is refused with -2001.
            Assert.That((string)Post("AddPumpStation", "str=x", "application/x-www-form-urlencoded")["say"]["statusCode"], Is.EqualTo("-2001"));
        }

        [Test]
        public void ProcessPicturesAndGridSchemesAreKeptInGroups()
        {
            string station = Unique("S"), name = Unique("工艺图");
            // The station is a unique text with no Station row.
            Assert.That(Post("process/add", "name=" + E(name) + "&url=a.svg&tags=t&groupId=-1&stationID=" + station, "text/plain").Value<bool>(), Is.True);
            JToken process = Get("process?groupId=&stationID=" + station).Single();
            Assert.That((string)process["url"], Is.EqualTo("a.svg"));
            Assert.That(Post("process/modify", "id=" + (int)process["id"] + "&name=" + E(name) + "&url=b.svg&tags=t&groupId=-1&stationID=" + station, "text/plain").Value<bool>(), Is.True);
            Assert.That((string)Get("process?groupId=&stationID=" + station).Single()["url"], Is.EqualTo("b.svg"));
            // Moved into a group, first of the order given.
            int group = Ids.Next(100000, 900000);
            // Moving into a random group number, with itself as the whole order, lists it alone in
            // that group.
            Assert.That(Post("process/move", "id=" + (int)process["id"] + "&groupId=" + group + "&orderIds=" + (int)process["id"], "text/plain").Value<bool>(), Is.True);
            Assert.That(Get("process?groupId=" + group + "&stationID=" + station).Select(x => (int)x["id"]), Is.EqualTo(new[] { (int)process["id"] }));
            Assert.That(Get("process/delete?id=" + (int)process["id"]).Value<bool>(), Is.True);
            Assert.That(Get("process?groupId=&stationID=" + station), Is.Empty);

            string grid = Unique("网格");
            Assert.That(Post("gridscheme/add", "name=" + E(grid) + "&grid=" + E("[[1,2]]") + "&groupId=-1", "text/plain").Value<bool>(), Is.True);
            JToken scheme = Get("gridscheme/" + E(grid));
            Assert.That((string)scheme["grid"], Is.EqualTo("[[1,2]]"));
            Assert.That(Get("gridscheme?groupId=").Any(g => (string)g["name"] == grid), Is.True);
            Assert.That(Post("gridscheme/modify", "id=" + (int)scheme["id"] + "&name=" + E(grid) + "&grid=" + E("[[3,4]]") + "&groupId=-1", "text/plain").Value<bool>(), Is.True);
            Assert.That((string)Get("gridscheme/" + E(grid))["grid"], Is.EqualTo("[[3,4]]"));
            Assert.That(Post("gridscheme/move", "id=" + (int)scheme["id"] + "&groupId=" + group + "&orderIds=" + (int)scheme["id"], "text/plain").Value<bool>(), Is.True);
            Assert.That(Get("gridscheme?groupId=" + group).Select(g => (string)g["name"]), Is.EqualTo(new[] { grid }));
            Assert.That(Get("gridscheme/delete?id=" + (int)scheme["id"]).Value<bool>(), Is.True);
            // After the delete, the scheme looked up by name answers JSON null.
            Assert.That(Get("gridscheme/" + E(grid)).Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void StationListsMeterRecordsAndAreaTreesAreKept()
        {
            string type = Unique("水厂");
            int station = Station(Unique("站"), type);
            string typeId = WorkflowData.Scalar("SELECT StationTypeID FROM Station WHERE ID = @p0", station).ToString();
            Assert.That(Get("GetStationList_TELBETRA?stationTypeID=" + typeId).Select(s => (string)s["stationID"]), Is.EqualTo(new[] { station.ToString() }));

            // A meter row; the page with id=0 includes it, and the page with the meter's own ID as
            // id does not.
            int meter = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO WaterMeterInfo (USERID, MeterID, Address) VALUES (12345, 678, @p0); SELECT SCOPE_IDENTITY()", Unique("路")));
            JToken page = Get("HandleWaterMeterInfo?id=0&pageNumber=1&pageSize=1000");
            Assert.That(page["getMe"].Count(m => (int)m["ID"] == meter), Is.EqualTo(1));
            Assert.That(Get("HandleWaterMeterInfo?id=" + meter + "&pageNumber=1&pageSize=1000")["getMe"].Count(m => (int)m["ID"] == meter), Is.EqualTo(0));

            int parent = MeteringArea(Unique("计量区")), child = MeteringArea(Unique("计量区")), other = MeteringArea(Unique("计量区"));
            // The child is moved under the parent, and the tree then shows it among the parent's
            // children.
            Assert.That((string)Get("MoveAreaToNewArea?tableName=CIV_DMA_AREA&id=" + child + "&parentId=" + parent)["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("GetDMAreasTree")["getMe"].Single(a => (int)a["id"] == parent)["children"].Select(c => (int)c["id"]), Is.EqualTo(new[] { child }));
            // Deleting the parent's tree also marks the child 是否删除 = 1.
            Assert.That((string)Get("DeleteDMATree?tableName=CIV_DMA_AREA&id=" + parent)["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT 是否删除 FROM CIV_DMA_AREA WHERE ID = @p0", child)), Is.EqualTo(1));
            // Moving under 999999 is refused with 1001, and a table name with a space gets the
            // message 表名无效.
            Assert.That((string)Get("MoveAreaToNewArea?tableName=CIV_DMA_AREA&id=" + other + "&parentId=999999")["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)Get("DeleteDMATree?tableName=" + E("CIV DMA") + "&id=1")["errMsg"], Is.EqualTo("表名无效"));
        }

        [Test]
        public void PlantReportsAreSavedAndTheDaysCached()
        {
            // A random day within about eight years from a far-off year keeps each run's report
            // rows apart.
            string day = new DateTime(2032, 1, 1).AddDays(Ids.Next(0, 3000)).ToString("yyyy-MM-dd");
            JToken saved = Get("saveReportData?stationName=" + E("历山") + "&date=" + day + "&csl=1000&hdzl=250&zmdhdzl=10&csltz=5&hdltz=2&dshdl=0.25");
            Assert.That((bool)saved["success"], Is.True, (string)saved["errMsg"]);
            // The saved output of 1000 is read back from 吨水耗电量记录表 for station 历山 on that day.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT 产水量 FROM 吨水耗电量记录表 WHERE 站点 = '历山' AND 日期 = @p0", day)), Is.EqualTo(1000));
            Assert.That((bool)Get("syncDailySupplyData?startTime=" + day + "&endTime=" + day)["success"], Is.True);
            Assert.That(Get("getDailySupplyDataFromCache?startTime=" + day + "&endTime=" + day)["data"].Select(d => (string)d["stationName"]), Does.Contain("历山"));
            Assert.That((bool)Get("updateHourCacheData?sensorID=" + Unique("H") + "&pv=3.5&pt=" + E(day + " 01:00:00"))["success"], Is.True);
            // With no rota entry for the month (see WithRota), the report is refused with the
            // message 获取当月供水班组轮巡配置失败.
            Assert.That((string)Get("getReportData?stationName=" + E("历山") + "&date=" + day + "&sensorIDs=")["errMsg"], Is.EqualTo("获取当月供水班组轮巡配置失败"));
        }

        [Test]
        public void SpecialReadingsAndMarketFiguresAreKeptByHand()
        {
            string sensor = Unique("SP");
            // A text value 检修 is kept for a sensor with no Sensor row and read back for the same
            // time.
            Assert.That((bool)Get("updateSpecialProject?sensorID=" + sensor + "&pv=" + E("检修") + "&pt=" + E("2031-09-01 00:00:00"))["success"], Is.True);
            Assert.That((string)Get("getSpecialProject?sensorIds=" + sensor + "&date=" + E("2031-09-01 00:00:00"))["data"].Single()["value"], Is.EqualTo("检修"));
            string figure = Unique("售水量");
            // The market figure's date is given as yyyyMM; reversed start and end times get the
            // message 传入时间不正确！.
            Assert.That((bool)Post("EditMarketSummaryData", "params=" + E("[{\"name\":\"" + figure + "\",\"value\":\"12.5\",\"date\":\"203109\"}]"), "text/plain")["success"], Is.True);
            Assert.That((string)Get("getMarketSummaryValue?startTime=2031-09-01&endTime=2031-09-30")["data"].Single()[figure], Is.EqualTo("12.5"));
            Assert.That((string)Get("getMarketSummaryValue?startTime=2031-09-30&endTime=2031-09-01")["errMsg"], Is.EqualTo("传入时间不正确！"));
        }

        [Test]
        public void FlowReportChecksAreSignedByDay()
        {
            // A random day within about eight years from a far-off year, so a check from an
            // earlier run cannot be found.
            string day = new DateTime(2033, 1, 1).AddDays(Ids.Next(0, 3000)).ToString("yyyy-MM-dd");
            Assert.That((bool)Get("updateFlowCheckInfo?PersonOnDuty=" + E("张三") + "&PersonOnCheck=" + E("李四") + "&reviewer=" + E("王五") + "&remarks=ok&time=" + day)["success"], Is.True);
            JToken check = Get("getFlowCheckInfo?time=" + day)["data"].Single();
            Assert.That(((string)check["PersonOnDuty"], (string)check["reviewer"]), Is.EqualTo(("张三", "王五")));
            // A day with no check answers an empty list.
            Assert.That(Get("getFlowCheckInfo?time=" + new DateTime(2031, 1, 1).ToString("yyyy-MM-dd"))["data"], Is.Empty);
        }

        [Test]
        public void DeviceAlarmsReportedFromOutsideAreRecorded()
        {
            string imei = Unique("IMEI");
            // The station's number is the IMEI that the report carries.
            int station = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO Station (Name, StationNO, X, Y, 是否停用) VALUES (@p0, @p1, 1, 2, 0); SELECT SCOPE_IDENTITY()", Unique("站"), imei));
            JToken reported = Get("report_alarm?service=s&deviceid=d&imei=" + imei + "&userid=u&username=n&location=l&areacontact=a&phone=p&alarminfo=" + E("报警（一级）") + "&reportdate=" + E(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&lng=1&lat=2&risk=1");
            Assert.That((string)reported["code"], Is.EqualTo("0"), (string)reported["message"]);
            // The report's sensor ID is the station ID followed by _alert. The alarm text 报警（一级）
            // is expected to store LastValue 3 and one RecordRisk row. An empty IMEI is refused
            // with 1003.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM SensorRealTime WHERE SensorID = @p0", station + "_alert")), Is.EqualTo(3));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM RecordRisk WHERE sensorID = @p0", station + "_alert")), Is.EqualTo(1));
            Assert.That((string)Get("report_alarm?service=s&deviceid=d&imei=&userid=u&username=n&location=l&areacontact=a&phone=p&alarminfo=x&reportdate=&lng=1&lat=2&risk=1")["code"], Is.EqualTo("1003"));
        }

        [Test]
        public void RealTimeTipsAndFollowsShowAStationsSensors()
        {
            string type = Unique("监测点");
            int station = Station(Unique("站"), type);
            // 0.7 is over the upper limit 0.5, so the tip shows the sensor with alarm 2.
            string sensor = Sensor(station, "管网压力", 0.7, 0.5);
            string me = Grant(sensor);
            JToken tip = GetAs(me, "GetRealTimeScadaForTip?stationID=" + station + "&userId=")["sensorList"].Single()["Value"].Single()["sensorItemList"].Single();
            Assert.That(((string)tip["sensorID"], (int)tip["alarm"]), Is.EqualTo((sensor, 2)));
            Assert.That((string)GetAs(me, "GetAllRealTimeScadaByStations?stationIDS=" + station)["stationList"].Single()["Value"][0]["sensorItemList"][0]["lastValue"], Is.EqualTo("0.7"));
            Assert.That((string)GetAs(me, "GetRealtimeScadaDataByStationTypeName?stationTypeName=" + E(type))["stationList"].Single()["Key"]["stationID"], Is.EqualTo(station.ToString()));
            // HttpWebRequest does not decompress by default, so the gzip answers are read through
            // a GZipStream. In the gzip form, sensorList is an object keyed by station ID rather
            // than a list.
            var zip = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Service + "GetRealTimeScadaForTipGzip?stationID=" + station + "&userId=");
            zip.Headers[System.Net.HttpRequestHeader.Cookie] = me;
            using (var response = zip.GetResponse())
            using (var zipped = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress))
            using (var reader = new System.IO.StreamReader(zipped))
                Assert.That((string)JObject.Parse(reader.ReadToEnd())["sensorList"][station.ToString()][0]["sensorItemList"][0]["sensorID"], Is.EqualTo(sensor));
            string typeId = WorkflowData.Scalar("SELECT StationTypeID FROM Station WHERE ID = @p0", station).ToString();
            Assert.That(GetAs(me, "GetStationList?stationTypeID=" + typeId).Select(t => (string)t["stationID"]), Is.EqualTo(new[] { station.ToString() }));
            var listZip = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Service + "GetStationListGzip?stationTypeID=" + typeId);
            listZip.Headers[System.Net.HttpRequestHeader.Cookie] = me;
            using (var response = listZip.GetResponse())
            using (var zipped = new System.IO.Compression.GZipStream(response.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress))
            using (var reader = new System.IO.StreamReader(zipped))
                Assert.That(JArray.Parse(reader.ReadToEnd()).Select(t => (string)t["stationID"]), Is.EqualTo(new[] { station.ToString() }));
            // The station's scales on the map, by a POST form and refused when they are no list.
            string scales = "[{\"stationID\":\"" + station + "\",\"minScale\":\"100\",\"maxScale\":\"5000\"}]";
            // The scales are posted as a form and answered with info 1, and MaxScale then reads
            // 5000. A scales value that is not a list gets 1001.
            Assert.That((string)Post("SetStationScale", "scales=" + E(scales), "application/x-www-form-urlencoded")["info"], Is.EqualTo("1"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT MaxScale FROM Station WHERE ID = @p0", station)), Is.EqualTo(5000));
            Assert.That((string)Get("SetStationScale?scales=x")["statusCode"], Is.EqualTo("1001"));

            string user = Ids.Next(100000, 999999).ToString();
            // A random user follows and unfollows the station. Following is checked as the granted
            // user, unfollowing leaves an empty list, and an empty user gets 1001.
            Assert.That((string)Post("follows/follow?userID=" + user + "&stationID=" + station, "")["statusCode"], Is.EqualTo("0000"));
            Assert.That(GetAs(me, "follows/GetFollowingList?userID=" + user).Select(t => (string)t["stationID"]), Is.EqualTo(new[] { station.ToString() }));
            Assert.That((string)Post("follows/unfollow?stationID=" + station + "&userID=" + user, "")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("follows/GetFollowingList?userID=" + user), Is.Empty);

            // An unknown station type answers success false.
            Assert.That((bool)Get("GetRealtimeScadaDataByStationTypeName?stationTypeName=" + E(Unique("型")))["success"], Is.False);
            Assert.That((string)Post("follows/follow?userID=&stationID=" + station, "")["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void ShiftsVolumesAndPartitionsAreListed()
        {
            string person = Unique("值班"), partition = Unique("分区");
            // One 早班 shift for a unique person in 调度中心, found by name over the month.
            WorkflowData.Execute("INSERT INTO 钉钉考勤排班表 (username, department, shift, dateFrom, dateTo) VALUES (@p0, '调度中心', '早班', '2031-10-02 08:00:00', '2031-10-02 16:00:00')", person);
            JToken shift = Get("getShiftDataNew?stationName=" + E("调度中心") + "&name=" + E(person) + "&startTime=2031-10-01&endTime=2031-10-31")["data"].Single();
            Assert.That((string)shift["shift"], Is.EqualTo("早班"));
            string month = Unique("M");
            // The row's date is a unique text, and the volume comes back under its nature 居民 as
            // 120.5.
            WorkflowData.Execute("INSERT INTO WaterVolumData (date, WaterNature, WaterVolum) VALUES (@p0, '居民', 120.5)", month);
            Assert.That((string)Get("GetGasVolumData?date=" + month)["data"].Single()["居民"], Is.EqualTo("120.5"));
            WorkflowData.Execute("INSERT INTO 汇中分区信息表 (分区编码, 分区名称) VALUES ('P1', @p0)", partition);
            Assert.That(Get("getDMAData")["data"].Count(d => (string)d["分区名称"] == partition), Is.EqualTo(1));
            // A start time of "x" is refused with -1002.
            Assert.That((string)Get("getShiftDataNew?stationName=&name=&startTime=x&endTime=")["statusCode"], Is.EqualTo("-1002"));
        }

        [Test]
        public void NetworkClassesGiveTheirModelsTablesAndEdits()
        {
            // A random network ID and line class ID, with the point class ID one above the line's.
            int net = Ids.Next(100000, 900000), line = Ids.Next(100000, 900000), point = line + 1;
            string name = Unique("管网"), user = Unique("编辑");
            // The two classes with their model colours. The MNE and MNN tables then name the
            // network's line and point classes.
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name, 模型颜色) VALUES (@p0, @p1, '管|1,2,3'), (@p2, @p3, '点|4,5,6')", line, name + "管线", point, name + "阀门");
            WorkflowData.Execute("CREATE TABLE MNE" + net + " (FClsID int)");
            WorkflowData.Execute("CREATE TABLE MNN" + net + " (FClsID int)");
            WorkflowData.Execute("INSERT INTO MNE" + net + " (FClsID) VALUES (@p0)", line);
            WorkflowData.Execute("INSERT INTO MNN" + net + " (FClsID) VALUES (@p0)", point);
            foreach (int cls in new[] { line, point })
                WorkflowData.Execute("CREATE TABLE MA" + cls + " (CREATETIME datetime, CREATEUSER nvarchar(50), LASTMODIFYTIME datetime, LASTMODIFYUSER nvarchar(50))");
            // Two line rows: one created on the first day and modified on the second, the other
            // created on the first day and never modified.
            WorkflowData.Execute("INSERT INTO MA" + line + " VALUES ('2030-05-01 10:00:00', @p0, '2030-05-02 10:00:00', @p0), ('2030-05-01 11:00:00', @p0, NULL, NULL)", user);
            WorkflowData.Execute("INSERT INTO MPDB_NCLS (NClsID, Name) VALUES (@p0, @p1)", net, name);

            Assert.That(Get("GetLineModel")["getMe"].Where(r => (string)r[0] == name).Select(r => (string)r[2]), Is.EqualTo(new[] { "管|1,2,3" }));
            Assert.That(Get("GetPonitModel")["getMe"].Where(r => (string)r[0] == name).Select(r => (string)r[1]), Is.EqualTo(new[] { name + "阀门" }));
            Assert.That(Get("GetLineTableData")["getMe"].Where(r => (string)r[0] == name).Select(r => (string)r[2]), Is.EqualTo(new[] { "MA" + line }));
            Assert.That(Get("GetPonitTableData")["getMe"].Where(r => (string)r[0] == name).Select(r => (string)r[2]), Is.EqualTo(new[] { "MA" + point }));
            JToken changes = Get("GetGISDataChanges?strMapName=" + E(name) + "&listTime=2030-05-01,2030-05-02")["getMe"];
            // Per day asked, shown as name|created|modified: the first day gives 2 and 0, the
            // second day 0 and 1.
            Assert.That(changes.Select(d => string.Join("|", d["listInfo"].Single(c => (string)c[0] == name + "管线"))), Is.EqualTo(new[] { name + "管线|2|0", name + "管线|0|1" }));
            // An unknown network name is refused with 1003.
            Assert.That((string)Get("GetGISDataChanges?strMapName=" + E(Unique("管网")) + "&listTime=2030-05-01")["say"]["statusCode"], Is.EqualTo("1003"));
            JToken work = Get("GetStaffWorkload?strMapName=" + E(name) + "&strUserName=" + E(user) + "&strFromTime=2030-05-01&strToTime=2030-05-02")["getMe"];
            // The user's workload per day: 2 on the first and 1 on the second.
            Assert.That(work.Select(w => string.Join("|", w["listInfo"].Single())), Is.EqualTo(new[] { name + "管线|2", name + "管线|1" }));
            // An empty network name gets 0001.
            Assert.That((string)Get("GetStaffWorkload?strMapName=&strUserName=x&strFromTime=2030-05-01&strToTime=2030-05-02")["say"]["statusCode"], Is.EqualTo("0001"));
        }

        [Test]
        public void DispatchInstructionsAndHandoversAreLogged()
        {
            string station = Unique("水厂"), order = Unique("增压");
            // A boost instruction with value 0.05, answered ten minutes later. It is followed by
            // an unattended instruction 开泵 with feedback 已开, and a handover reported at 17:20 and
            // taken over at 17:30 with a signature.
            WorkflowData.Execute("INSERT INTO 事件工单表调度指令 (事件编号, 事件状态, 上报人名称, 上报时间, 调度指令内容, 增压数值, 水站水源地, 回复人, 内容回复, 回复时间) VALUES (@p0, '已处理', '调度员', '2030-06-01 09:00:00', @p1, 0.05, @p2, '值班员', '已执行', '2030-06-01 09:10:00')", Unique("E"), order, station);
            WorkflowData.Execute("INSERT INTO 无人值守调度指令记录表 (站点, 生成时间, 调度指令内容, 反馈内容) VALUES (@p0, '2030-06-01 10:00:00', '开泵', '已开')", station);
            WorkflowData.Execute("INSERT INTO 事件工单表调度交接班 (事件编号, 事件状态, 上报人名称, 上报时间, 上报人部门, 接班人, 接班时间, 交班签字) VALUES (@p0, '已处理', '甲', '2030-06-01 17:20:00', @p1, '乙', '2030-06-01 17:30:00', 'sig')", Unique("E"), station);

            JToken orders = Get("getDispatchLog?type=" + E("调度指令查询") + "&startTime=2030-06-01&endTime=2030-06-02&station=" + E(station) + "&handoverMan=&receiveMan=&dispatch=")["data"];
            // The log joins each instruction's content with its boost value, giving the order
            // followed by 0.05. The unattended row is flagged 无人值守 = 1, with its feedback as the
            // reply.
            Assert.That(orders.Select(o => (string)o["指令内容"]), Is.EquivalentTo(new[] { order + "0.05", "开泵" }));
            Assert.That((string)orders.Single(o => (string)o["无人值守"] == "1")["回复内容"], Is.EqualTo("已开"));
            JToken shift = Get("getDispatchLog?type=" + E("交接班") + "&startTime=2030-06-01&endTime=2030-06-02&station=" + E(station) + "&handoverMan=&receiveMan=&dispatch=")["data"].Single();
            // The handover reads as shift 白-夜, on time 是, and signed 是.
            Assert.That(((string)shift["班次"], (string)shift["按时交接班"], (string)shift["交班签字"]), Is.EqualTo(("白-夜", "是", "是")));
            // An unknown log type answers success false.
            Assert.That((bool)Get("getDispatchLog?type=x&startTime=2030-06-01&endTime=2030-06-02&station=&handoverMan=&receiveMan=&dispatch=")["success"], Is.False);
            // The order is 增压 followed by eight characters, so the Replace puts 0.05 straight
            // after 增压. For example 增压ab12cd34 becomes 增压0.05ab12cd34, which is the form expected
            // with the times 09:00 and 09:10.
            Assert.That((string)Get("getDispatchInstructionByStation?stationName=" + E(station) + "&startTime=2030-06-01&endTime=2030-06-02")["data"].Single(), Is.EqualTo("09:00，指令：" + order.Replace("增压", "增压0.05") + "；09:10，处理：已执行；"));
        }

        [Test]
        public void HydrantsReportedFromOutsideBecomeStationsAndReadings()
        {
            // The station type 物联消防栓 is created when missing.
            if (WorkflowData.Scalar("SELECT ID FROM StationType WHERE Name = '物联消防栓'") == null)
                WorkflowData.Execute("INSERT INTO StationType (Name) VALUES ('物联消防栓')");
            string id = Unique("H");
            // One report creates the station and seven sensors whose IDs start with xfs_ and the
            // hydrant ID, and the body pressure lands as 0.31. A body of null gets code 6.
            JToken synced = Post("SyncHydrantData", "{\"id\":\"" + id + "\",\"name\":\"" + id + "\",\"address\":\"a\",\"longitude\":\"1.5\",\"latitude\":\"2.5\",\"bodyPre\":0.31,\"pipePre\":0.28,\"bodyPreMax\":0.6,\"bodyPreMin\":0.1,\"monitorTime\":\"2030-07-01 08:00:00\",\"voltage\":3.6}");
            Assert.That((int)synced["code"], Is.EqualTo(0), (string)synced["codeInfo"]);
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM SensorRealTime WHERE SensorID = @p0", "xfs_" + id + "_bodypre")), Is.EqualTo(0.31));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM Sensor s JOIN Station t ON s.StationID = t.ID WHERE t.Name = @p0", id)), Is.EqualTo(7));
            Assert.That((int)Post("SyncHydrantData", "null")["code"], Is.EqualTo(6));

            string imei = Unique("IMEI"), old = Unique("H");
            // An existing station whose number is its own name.
            int renamed = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO Station (Name, StationNO, StationTypeID, 是否停用) VALUES (@p0, @p1, 7, 0); SELECT SCOPE_IDENTITY()", old, old));
            JToken yy = Post("SyncYYHydrantData", "{\"id\":\"" + old + "\",\"name\":\"" + old + "\",\"address\":\"b\",\"imei\":\"" + imei + "\",\"longitude\":\"1.5\",\"latitude\":\"2.5\",\"bodyPre\":0.42,\"monitorTime\":\"2030-07-01 08:00:00\"}");
            Assert.That((int)yy["code"], Is.EqualTo(0), (string)yy["codeInfo"]);
            // The sync with an IMEI changes that station's number to the IMEI and puts the
            // body-pressure sensor on it with value 0.42.
            Assert.That(WorkflowData.Scalar("SELECT StationNO FROM Station WHERE ID = @p0", renamed), Is.EqualTo(imei));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT StationID FROM Sensor WHERE ID = @p0", "xfs_" + old + "_bodypre")), Is.EqualTo(renamed));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM SensorRealTime WHERE SensorID = @p0", "xfs_" + old + "_bodypre")), Is.EqualTo(0.42));
        }

        [Test]
        public void AMonthsDailyIntakeAndSupplyAreTheMetersDifferences()
        {
            // A random month within twenty years from a far-off year keeps its day tables empty of
            // earlier runs.
            DateTime month = new DateTime(1980, 1, 1).AddMonths(Ids.Next(0, 240));
            string day1 = month.ToString("yyyy-MM-dd "), day2 = month.AddDays(1).ToString("yyyy-MM-dd ");
            // The two fixed meter IDs that the operation reads. Intake on the first day is 150 −
            // 100 = 50, and supply 40 − 10 = 30.
            Readings("ZJ_Z_flowadd", (day1 + "08:30:00", 100), (day2 + "08:30:00", 150));
            Readings("KF2_KFQ2_FLOWADDH", (day1 + "08:10:00", 10), (day2 + "08:20:00", 40));
            JToken data = Get("getDailyWaterData?time=" + month.ToString("yyyy-MM"))["data"];
            Assert.That((double)data.Single(d => (string)d["type"] == "取水量")["data"][0], Is.EqualTo(50));
            Assert.That((double)data.Single(d => (string)d["type"] == "供水量")["data"][0], Is.EqualTo(30));
            // A time of "x" answers success false.
            Assert.That((bool)Get("getDailyWaterData?time=x")["success"], Is.False);
        }

        [Test]
        public void ASensorsRawReadingsAreGivenDayByDay()
        {
            string sensor = Unique("R");
            DateTime day = new DateTime(2040, 1, 1).AddDays(Ids.Next(0, 3000));
            // 1.25 lands in one day's table and 2.5 in the next, and the two-day span returns
            // both.
            Readings(sensor, (day.ToString("yyyy-MM-dd 01:00:00"), 1.25), (day.AddDays(1).ToString("yyyy-MM-dd 02:00:00"), 2.5));
            JToken history = Get("GetHistoryScadaForSensorIDs?sensorIDs=" + sensor + "&startTime=" + day.ToString("yyyy-MM-dd") + "&endTime=" + day.AddDays(1).ToString("yyyy-MM-dd") + "&flag=1")["data"].Single();
            Assert.That(history["historyItemList"].Select(h => (double)h["value"]), Is.EqualTo(new[] { 1.25, 2.5 }));
            // An empty sensor list answers success false.
            Assert.That((bool)Get("GetHistoryScadaForSensorIDs?sensorIDs=&startTime=2040-01-01&endTime=2040-01-02&flag=1")["success"], Is.False);
        }

        [Test]
        public void FlowReportsAreWrittenByDayAndReadBack()
        {
            string name = Unique("站");
            int station = Station(name, "水厂");
            string day = new DateTime(2041, 1, 1).AddDays(Ids.Next(0, 3000)).ToString("yyyy-MM-dd");
            // One station with two posted values, 2.5 at 01:00 and 3 at 02:00.
            string rows = "[{\"stationName\":\"" + name + "\",\"stationID\":\"" + station + "\",\"data\":[{\"time\":\"" + day + " 01:00:00\",\"value\":\"2.5\"},{\"time\":\"" + day + " 02:00:00\",\"value\":\"3\"}]}]";
            string span = "startTime=" + E(day + " 00:00:00") + "&endTime=" + E(day + " 23:59:59");
            // The job also writes the day's sums into that year's history table.
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS HIS" + day.Substring(0, 4) + " (SensorID nvarchar(50), PT datetime, PV float)");
            // Posted into FlowDayCacheData; both read operations then find the two values in
            // FlowDayReport.
            Assert.That((bool)Post("updateFlowReport?" + span + "&tableName=FlowDayCacheData", "params=" + E(rows), "text/plain")["success"], Is.True);
            JToken read = Get("getWaterSupplyDataQhd?" + span + "&tableName=FlowDayReport")["data"].Single(d => (string)d["stationName"] == name);
            Assert.That(read["data"].Select(v => (string)v["value"]), Is.EqualTo(new[] { "2.5", "3" }));
            Assert.That(Get("getWaterSupplyDataQhd_discard?" + span + "&tableName=FlowDayReport")["data"].Single(d => (string)d["stationName"] == name)["data"].Select(v => (string)v["value"]), Is.EqualTo(new[] { "2.5", "3" }));
            // A table name with a space gets -1002. A station read by ID gives its name, and ID 0
            // answers JSON null. A body without params gets -1002.
            Assert.That((string)Get("getWaterSupplyDataQhd_discard?" + span + "&tableName=" + E("x y"))["statusCode"], Is.EqualTo("-1002"));
            Assert.That((string)Get("scada/station?stationID=" + station)["stationName"], Is.EqualTo(name));
            Assert.That(Get("scada/station?stationID=0").Type, Is.EqualTo(JTokenType.Null));
            Assert.That((string)Post("updateFlowReport?" + span + "&tableName=FlowDayCacheData", "x=1", "text/plain")["statusCode"], Is.EqualTo("-1002"));
        }

        [Test]
        public void AnAreasCrossingsAndUnboundSensorsAreListed()
        {
            string level = Unique("级");
            int area = MeteringArea(Unique("区"), level);
            // A crossing with caliber DN300, found through the area's unique level; any other
            // level lists none.
            WorkflowData.Execute("INSERT INTO CIV_DMA_CROSSPOINT (AreaID, Coordinate, Caliber, Direction) VALUES (@p0, '1,2', 'DN300', '入')", area);
            JToken cross = Get("GetDMACross?level=" + E(level) + "&time=")["getMe"].Single();
            Assert.That(((string)cross["dmaCrossPointDetail"]["caliber"], (int)cross["dmaCrossPointDetail"]["areaId"]), Is.EqualTo(("DN300", area)));
            Assert.That(Get("GetDMACross?level=" + E(Unique("级")) + "&time=")["getMe"], Is.Empty);

            string bound = Sensor(Station(Unique("站"), "流量计"), "流量", 1), free = Sensor(Station(Unique("站"), "流量计"), "流量", 1);
            // The bound sensor is linked directly in CIV_DMA_SENSOR. The unbound list must show
            // the free sensor and not the bound one, and an unknown area gets 1003.
            WorkflowData.Execute("INSERT INTO CIV_DMA_SENSOR (区域ID, SensorID, SensorType) VALUES (@p0, @p1, '流量')", area, bound);
            List<string> unbound = Get("GetDMANonHSensor?areaID=" + area)["getMe"].Select(d => (string)d["dmaSensorInf"]["id"]).ToList();
            Assert.That(unbound, Does.Contain(free).And.Not.Contain(bound));
            Assert.That((string)Get("GetDMANonHSensor?areaID=999999999")["say"]["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void AResearchPartsEmptyEditableFieldsAreCounted()
        {
            // Makes sure 水厂名称 is configured as an editable field of this table before counting.
            if (WorkflowData.Scalar("SELECT COUNT(*) FROM 工单表字段配置表 WHERE 表名 = '水厂基本情况调研表' AND 字段名 = '水厂名称' AND 只读 = 0").ToString() == "0")
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 只读) VALUES ('水厂基本情况调研表', '水厂名称', 0)");
            string number = Unique("DY");
            // Three rows under one number: an empty string, a name, and NULL. The empty string and
            // the NULL make the count of 2.
            WorkflowData.Execute("INSERT INTO 水厂基本情况调研表 (调研编号, 水厂名称) VALUES (@p0, ''), (@p0, '二水厂'), (@p0, NULL)", number);
            Assert.That((int)Get("GetNullField?numbering=" + number + "&tableName=" + E("水厂基本情况调研表"))["getMe"][0], Is.EqualTo(2));
            // 调研记录表 is refused with 1001.
            Assert.That((string)Get("GetNullField?numbering=" + number + "&tableName=" + E("调研记录表"))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void SuppliesAreTheMetersDayToDayDifferences()
        {
            string name = Unique("站");
            string sensor = Sensor(Station(name, "水厂"), "累计流量", 1);
            DateTime day = new DateTime(2042, 1, 1).AddDays(Ids.Next(0, 3000));
            // Hourly values: 100 at 01:00 and 150 at 23:00, 160 at 01:00 the next day, and 200 at
            // midnight two days on. The supplies are 160 − 100 = 60 and 200 − 160 = 40, the
            // differences between the first readings of successive days.
            foreach (var (time, value) in new[] { (day.AddHours(1), 100.0), (day.AddHours(23), 150.0), (day.AddHours(25), 160.0), (day.AddHours(48), 200.0) })
                WorkflowData.Execute("INSERT INTO HourCacheData (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", sensor, time.ToString("yyyy-MM-dd HH:mm:ss"), value);
            JToken supply = Get("getWaterSupplyData?type=day&stationName=" + E(name) + "&stationTypeName=&sensorTypeName=&sensorName=&startTime=" + day.ToString("yyyy-MM-dd") + "&endTime=" + day.AddDays(1).ToString("yyyy-MM-dd") + "&diffHour=")["data"];
            Assert.That(supply.Select(d => (double)d["value"]), Is.EqualTo(new[] { 60.0, 40.0 }));
            // An end before the start is refused with -1002.
            Assert.That((string)Get("getWaterSupplyData?type=day&stationName=&stationTypeName=&sensorTypeName=&sensorName=&startTime=2042-01-05&endTime=2042-01-01&diffHour=")["statusCode"], Is.EqualTo("-1002"));
        }

        [Test]
        public void PlantsAndDailyPressuresAreMonitored()
        {
            string plant = Unique("水厂");
            Sensor(Station(plant, "水厂"), "出厂压力", 0.4);
            // The plant list must include the new plant.
            Assert.That(Get("getFactoryMontiorData")["data"].Select(d => (string)d["stationName"]), Does.Contain(plant));

            // A random year from 2100 to 2899, so its year table HIS plus the year starts empty.
            int year = Ids.Next(2100, 2900);
            int station = Station(Unique("站"), "监测点");
            WorkflowData.Execute("UPDATE Station SET 桩号 = 'K1+200', Z = 12 WHERE ID = @p0", station);
            string sensor = Unique("P");
            // The sensor is inserted directly with type ID 1 on a station that has a stake mark.
            WorkflowData.Execute("INSERT INTO Sensor (ID, Name, StationID, SensorTypeID, 是否停用) VALUES (@p0, '压力', @p1, 1, 0)", sensor, station);
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS HIS" + year + " (SensorID nvarchar(50), PT datetime, PV float)");
            // The year table holds 0.3 and 0.5, giving a daily maximum of 0.5 and a minimum of
            // 0.3. The cached hourly 0.4 at 01:00 becomes the single data value.
            WorkflowData.Execute("INSERT INTO HIS" + year + " (SensorID, PT, PV) VALUES (@p0, @p1, 0.3), (@p0, @p2, 0.5)", sensor, year + "-03-01 01:00:00", year + "-03-01 02:00:00");
            WorkflowData.Execute("INSERT INTO HourCacheData (SensorID, PT, PV) VALUES (@p0, @p1, 0.4)", sensor, year + "-03-01 01:00:00");
            JToken pressure = Get("getDailyPressureData?startTime=" + E(year + "-03-01 00:00:00") + "&endTime=" + E(year + "-03-01 23:59:59"))["data"].Single(d => (string)d["sensorID"] == sensor);
            Assert.That(((string)pressure["stakeMark"], (string)pressure["dailyMax"], (string)pressure["dailyMin"], (string)pressure["data"].Single()["value"]), Is.EqualTo(("K1+200", "0.5", "0.3", "0.4")));
            // An end time of "x" is refused with -1003.
            Assert.That((string)Get("getDailyPressureData?startTime=" + E("2999-03-01 00:00:00") + "&endTime=x")["statusCode"], Is.EqualTo("-1003"));
        }

        [Test]
        public void ReportHistoryKeepsTheSumMetersUneditable()
        {
            string sum = Unique("S"), part = Unique("S"), time = "2043-04-05 08:00:00";
            // Only sum is listed in sumConnect; part is not.
            WorkflowData.Execute("INSERT INTO sumConnect (sensorID) VALUES (@p0)", sum);
            WorkflowData.Execute("INSERT INTO hourcachedata (SensorID, PT, PV) VALUES (@p0, @p2, 12.345), (@p1, @p2, 3)", sum, part, time);
            JToken data = Get("getReportHistoryData?sensorIds=" + sum + "," + part + "&date=" + E(time))["data"];
            // OrderBy on a bool puts false first, so part comes first as 3 and editable. Then
            // sum's 12.345 comes as 12.35 and not editable.
            Assert.That(data.OrderBy(d => (string)d["sensorId"] == sum).Select(d => ((string)d["value"], (bool)d["edit"])), Is.EqualTo(new[] { ("3", true), ("12.35", false) }));
            // Another hour has no rows for part.
            Assert.That(Post("getReportHistoryData", "sensorIds=" + part + "&date=" + E("2043-04-05 09:00:00"), "application/x-www-form-urlencoded")["data"], Is.Empty);
        }

        [Test]
        public void AnAreasAlarmsAreCountedByDayAndMonth()
        {
            string area = Unique("区");
            string sensor = Sensor(Station(Unique("站"), "管网监测点", area), "管网压力", 0.1, 0.5, 0.2);
            // Three closed over-limit alarms: two on the first day, at 01:00 and 05:00, and one on
            // the third.
            foreach (string start in new[] { "2030-08-01 01:00:00", "2030-08-01 05:00:00", "2030-08-03 01:00:00" })
                WorkflowData.Execute("INSERT INTO SensorAlertHistory (SensorID, StartTime, EndTime, Flag, Value, LimitValue) VALUES (@p0, @p1, @p1, 2, 0.6, 0.5)", sensor, start);
            string span = "area=" + E(area) + "&startTime=2030-08-01&endTime=2030-08-31";
            // By day that is 2 and then 1; by month, 3; another area has none.
            Assert.That(Get("scada/alarmHistoryAnalysisByDate?" + span + "&analysisBy=day")["getMe"].Select(c => (string)c["name"] + ":" + (int)c["count"]), Is.EqualTo(new[] { "2030-08-01:2", "2030-08-03:1" }));
            Assert.That(Get("scada/alarmHistoryAnalysisByDate?" + span + "&analysisBy=month")["getMe"].Select(c => (string)c["name"] + ":" + (int)c["count"]), Is.EqualTo(new[] { "2030-08:3" }));
            Assert.That(Get("scada/alarmHistoryAnalysisByDate?area=" + E(Unique("区")) + "&startTime=2030-08-01&endTime=2030-08-31&analysisBy=day")["getMe"], Is.Empty);
        }

        [Test]
        public void APlantsDailySupplyIsItsMetersRise()
        {
            DateTime day = new DateTime(1990, 1, 1).AddDays(Ids.Next(0, 3000));
            // The meter reads 100 at 01:00 and 180 at 23:00, so the day's gsl is 180 − 100 = 80,
            // written with two decimals as 80.00.
            LishanMeter((day.AddHours(1), 100), (day.AddHours(23), 180));
            JToken supply = Get("getDailySupplyData?startTime=" + day.ToString("yyyy-MM-dd") + "&endTime=" + day.ToString("yyyy-MM-dd"));
            Assert.That((string)supply["data"].Single(d => (string)d["stationName"] == "历山")["gsl"], Is.EqualTo("80.00"));
            // The next day has no readings, and its gsl is an empty string.
            Assert.That((string)Get("getDailySupplyData?startTime=" + day.AddDays(1).ToString("yyyy-MM-dd") + "&endTime=" + day.AddDays(1).ToString("yyyy-MM-dd"))["data"].Single(d => (string)d["stationName"] == "历山")["gsl"], Is.Empty);
        }

        /// <summary>The Lishan plant's flow meter (the fixed id 7-ljll that the supply reports read) with hourly readings.</summary>
        private static void LishanMeter(params (DateTime time, double value)[] rows)
        {
            // The fixed sensor is created once, on a new 水厂 station, and its hourly rows are never
            // removed. This is why its callers draw random days.
            if (WorkflowData.Scalar("SELECT ID FROM Sensor WHERE ID = '7-ljll'") == null)
                WorkflowData.Execute("INSERT INTO Sensor (ID, Name, StationID, 是否停用) VALUES ('7-ljll', '累计流量', @p0, 0)", Station(Unique("站"), "水厂"));
            foreach (var r in rows)
                WorkflowData.Execute("INSERT INTO HourCacheData (SensorID, PT, PV) VALUES ('7-ljll', @p0, @p1)", r.time.ToString("yyyy-MM-dd HH:mm:ss"), r.value);
        }

        [Test]
        public void TheMonthsSupplyIsSyncedIntoTheMarketFigures()
        {
            // A random month within eight years from a far-off year. The meter reads 10 on its
            // first day and 60 nine days later.
            DateTime month = new DateTime(1980, 1, 1).AddMonths(Ids.Next(0, 96));
            LishanMeter((month.AddHours(1), 10), (month.AddDays(9).AddHours(1), 60));
            Assert.That((bool)Get("syncMarketData?time=" + month.ToString("yyyy-MM"))["success"], Is.True);
            // The synced supply is 60 − 10 = 50, stored in 营销汇总表 under 自来水供水量 for the month as
            // yyyyMM.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM 营销汇总表 WHERE Name = '自来水供水量' AND Date = @p0", month.ToString("yyyyMM"))), Is.EqualTo(50));
        }
            /// <summary>A month's rota (SYSDATADICTIONARY 供水班组轮巡配置, "station_department") and its department's shifts, taken away after.</summary>
        private static void WithRota(DateTime day, string station, string department, Action test)
        {
            // The parent node and a child named by the month number and 月, unpadded (for example
            // 3月), valued station_department. The finally deletes the parent and its children even
            // when the test fails, so a rota never outlives the test that made it.
            int parent = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES ('供水班组轮巡配置', '', -1); SELECT SCOPE_IDENTITY()"));
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, @p2)", day.Month + "月", station + "_" + department, parent);
            try { test(); }
            finally { WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = @p0 OR PARENTID = @p0", parent); }
        }

        [Test]
        public void TheRotasShiftsAreHandedOverAndCountedInTheWorkLog()
        {
            // A random month within ten years from a far-off year, plus up to 19 days.
            DateTime day = new DateTime(2050, 1, 1).AddMonths(Ids.Next(0, 120)).AddDays(Ids.Next(0, 20));
            string station = Unique("站"), department = Unique("班组"), first = Unique("甲"), second = Unique("乙"), third = Unique("丙");
            string shift = "INSERT INTO 钉钉考勤排班表 (userName, department, position, Shift, dateFrom, dateTo) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            // Three shifts: the first from 08:00 to 17:30 as 组长 on the day shift, the second from
            // 17:30 to 07:30 next day on the night shift, and the third from 08:00 to 17:30 next
            // day on the day shift.
            WorkflowData.Execute(shift, first, department, "组长", "白班", day.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss"), day.AddHours(17.5).ToString("yyyy-MM-dd HH:mm:ss"));
            WorkflowData.Execute(shift, second, department, "", "夜班", day.AddHours(17.5).ToString("yyyy-MM-dd HH:mm:ss"), day.AddHours(31.5).ToString("yyyy-MM-dd HH:mm:ss"));
            WorkflowData.Execute(shift, third, department, "", "白班", day.AddHours(32).ToString("yyyy-MM-dd HH:mm:ss"), day.AddHours(41.5).ToString("yyyy-MM-dd HH:mm:ss"));
            // The span is two full days from midnight.
            string span = "&startTime=" + E(day.ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=" + E(day.AddDays(2).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            WithRota(day, station, department, () =>
            {
                // The day shift starts by noon (DATENAME's hour compared as a number), the night shift after.
                JToken shifts = Get("getShiftData?stationName=" + E(station) + span);
                Assert.That((string)shifts["statusCode"], Is.EqualTo("0000"), (string)shifts["errMsg"]);
                // Each handover is timed at the outgoing shift's end. The first hands to the
                // second at 17:30, and the second to the third at 7:30 the next day (no leading
                // zero), even though the third starts at 08:00.
                Assert.That(shifts["data"].Select(d => (string)d["jiaobanren"] + ">" + (string)d["jiebanren"] + "@" + (string)d["time"]),
                    Is.EqualTo(new[] { first + ">" + second + "@" + day.ToString("yyyy-MM-dd") + " 17:30:00", second + ">" + third + "@" + day.AddDays(1).ToString("yyyy-MM-dd") + " 7:30:00" }));
                JToken log = Get("GetWorkLogData?stationNames=" + E(station) + span);
                Assert.That((string)log["statusCode"], Is.EqualTo("0000"), (string)log["errMsg"]);
                // The work log counts one day shift each for the first and third person and one
                // night shift for the second.
                Assert.That(log["data"].Single()["list"].Select(d => (string)d["name"] + ":" + (int)d["dayShiftCount"] + "/" + (int)d["nightShiftCount"]),
                    Is.EqualTo(new[] { first + ":1/0", second + ":0/1", third + ":1/0" }));
                // With a random sensor, the 09:00 hour's caretaker is the first person and the
                // 20:00 hour's the second, and the leader is the 组长.
                JToken report = Get("getReportData?stationName=" + E(station) + "&date=" + day.ToString("yyyy-MM-dd") + "&sensorIDs=" + Unique("R"));
                Assert.That((string)report["data"].Single(h => (string)h["time"] == "09:00")["caretaker"], Is.EqualTo(first), (string)report["errMsg"]);
                Assert.That((string)report["data"].Single(h => (string)h["time"] == "20:00")["caretaker"], Is.EqualTo(second));
                Assert.That((string)report["leader"], Is.EqualTo(first));
            });
            // Once WithRota has removed the rota, the shift data is refused with -1001.
            Assert.That((string)Get("getShiftData?stationName=" + E(station) + span)["statusCode"], Is.EqualTo("-1001"));
            Assert.That((string)Get("GetWorkLogData?stationNames=" + E(station) + "&startTime=x&endTime=")["statusCode"], Is.EqualTo("-1002"));
        }

        [Test]
        public void TheScadaLayersListTheStationsOnTheirFeatures()
        {
            // The layer that ConfCenter/default/ScadaLayer.xml names, in the GIS database's class list with its attribute table.
            int fcls = Ids.Next(700000, 800000);
            string code = Unique("SC");
            // Every class named 监测点 is deleted first, so the layer list fails with HTTP 500 until
            // this test adds its own.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE Name = '监测点'");
            Assert.That(Site.Send("GET", Service + "scadaLayers?f=json").StatusCode, Is.EqualTo(System.Net.HttpStatusCode.InternalServerError));
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (@p0, '监测点')", fcls);
            try
            {
                WorkflowData.Execute("CREATE TABLE MA" + fcls + " (站点编号 nvarchar(50), 位置 nvarchar(100), 横坐标 float, 纵坐标 float)");
                // One row with a station code and one with an empty code; only the coded row is
                // listed, with its name and x.
                WorkflowData.Execute("INSERT INTO MA" + fcls + " VALUES (@p0, N'东门', 101.5, 202.5), ('', N'无编号', 1, 2)", code);
                JToken layer = Get("scadaLayers?f=json").Single();
                Assert.That(((string)layer["layerName"], (int)layer["classId"]), Is.EqualTo(("监测点", fcls)));
                Assert.That(layer["scadaPoints"].Select(p => (string)p["scadaCode"] + ":" + (string)p["name"] + ":" + (double)p["position"]["x"]), Is.EqualTo(new[] { code + ":东门:101.5" }));
            }
            finally { WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = @p0", fcls); }
        }

        [Test]
        public void ThePipePointsAreWrittenToTheTestXml()
        {
            // The pipe points' database (gssf) on the server the setting GssfDBServer names; the file at GssfXmlPath.
            string gssf = new System.Data.SqlClient.SqlConnectionStringBuilder(WorkflowData.ConnectionString) { InitialCatalog = "gssf" }.ConnectionString;
            using (var conn = new System.Data.SqlClient.SqlConnection(gssf))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // Dropping the table makes WriteXML fail with a message naming it. One valve
                    // row is then created for the successful run.
                    cmd.CommandText = "DROP TABLE IF EXISTS 管网点表";
                    cmd.ExecuteNonQuery();
                    JToken none = Get("WriteXML");
                    Assert.That((string)none["say"]["errMsg"], Does.Contain("管网点表"));
                    cmd.CommandText = "CREATE TABLE 管网点表 (elemid int, 设备类型 nvarchar(50), x float, y float); INSERT INTO 管网点表 VALUES (7, N'阀门', 1, 2)";
                    cmd.ExecuteNonQuery();
                }
            }
            JToken written = Get("WriteXML");
            Assert.That(written["getMe"].Select(m => (string)m).First(), Is.EqualTo("查询成功了"));
            // The file is found two levels above the test assembly, in CityTemp, and its root's
            // BookName must be SampleTest.
            string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ScadaServerTests).Assembly.Location), "..", "..", "CityTemp", "gssf.xml");
            Assert.That((string)System.Xml.Linq.XDocument.Load(file).Root.Attribute("BookName"), Is.EqualTo("SampleTest"));
        }

        [Test]
        public void TodaysAlarmsAreTextedToTheDispatchGroup()
        {
            // Before any message settings exist, the call is refused with 1008.
            Assert.That((string)Get("SendAlarmMsg")["statusCode"], Is.EqualTo("1008"));
            string group = Unique("调度组"), phone = "139" + Ids.Next(10000000, 99999999);
            int groupId = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_GROUPS (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", group));
            // A user with a random phone, in a new group that the menu entry below names.
            int user = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_USERS (名称, phone, 状态) VALUES (@p0, @p1, '正常'); SELECT SCOPE_IDENTITY()", Unique("用户"), phone));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, groupId);
            string stationName = Unique("站");
            string sensor = Sensor(Station(stationName, "管网监测点"), "管网压力", 0.9, 0.5, 0.2);
            // An open alarm starting now, 0.9 over 0.5, for a station with a unique name.
            int alarm = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SensorAlertHistory (SensorID, StartTime, Flag, Value, LimitValue) VALUES (@p0, @p1, 1, 0.9, 0.5); SELECT SCOPE_IDENTITY()", sensor, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            // A menu entry whose CONFIG names the group as the receiver, then a settings node with
            // four parameters read by the operation.
            int menu = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SYSMENUTREE (NODENAME, PAGEURL, VISIBLE, CONFIG) VALUES ('调度', '/', 'dispatch_config', @p0); SELECT SCOPE_IDENTITY()", "{\"sendAlarmMsgUser\":\"" + group + "\"}"));
            int settings = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES ('监测报警短信服务参数配置', '', -1); SELECT SCOPE_IDENTITY()"));
            foreach (var setting in new[] { ("accessKeyId", "scada-key"), ("accessSecret", "secret"), ("SignName", "调度中心"), ("TemplateCode", "SMS_SCADA") })
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, @p2)", setting.Item1, setting.Item2, settings);
            try
            {
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    Assert.That((bool)Get("SendAlarmMsg")["success"], Is.True);
                    // The local SmsGateway records each request. The message whose TemplateParam
                    // names this station must go to the user's phone with the configured template.
                    var sms = gateway.Received.Single(m => JObject.Parse(m["TemplateParam"])["alarmStation"]?.ToString() == stationName);
                    Assert.That((sms["PhoneNumbers"], sms["TemplateCode"]), Is.EqualTo((phone, "SMS_SCADA")));
                }
                // After sending, the alarm's Status is 1.
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT Status FROM SensorAlertHistory WHERE ID = @p0", alarm)), Is.EqualTo(1));
            }
            finally
            {
                // The menu entry and the settings node with its children are removed even when an
                // assertion fails.
                WorkflowData.Execute("DELETE FROM SYSMENUTREE WHERE NODEID = @p0", menu);
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = @p0 OR PARENTID = @p0", settings);
            }
        }
            [Test]
        public void YesterdaysReadingsAreReplayedIntoTheAlarms()
        {
            // The readings of yesterday's day table, round by round (the n-th of each sensor), as a table-valued parameter.
            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // Both sensors have no current value, with limits 0.5 and 0.2.
            string high = Sensor(Station(Unique("站"), "管网监测点"), "管网压力", null, 0.5, 0.2), calm = Sensor(Station(Unique("站"), "管网监测点"), "管网压力", null, 0.5, 0.2);
            // The high sensor reads 0.3, 0.7, 0.8 and 0.3 across four hours; the calm one reads
            // 0.3 and 0.4 and never leaves its limits.
            Readings(high, (yesterday + " 01:00:00", 0.3), (yesterday + " 02:00:00", 0.7), (yesterday + " 03:00:00", 0.8), (yesterday + " 04:00:00", 0.3));
            Readings(calm, (yesterday + " 01:00:00", 0.3), (yesterday + " 02:00:00", 0.4));
            // Each sensor's latest alarm is taken into a table whose value, flag and limit may not be empty, as the job writes them:
            // alarms that other jobs recorded without them are given them.
            WorkflowData.Execute("UPDATE SensorAlertHistory SET Value = ISNULL(Value, 0), Flag = ISNULL(Flag, '0'), LimitValue = ISNULL(LimitValue, 0) WHERE Value IS NULL OR Flag IS NULL OR LimitValue IS NULL");
            JToken synced = Get("SyncAlarmHisData");
            Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), (string)synced["errMsg"]);
            // One alarm, opened high at 02:00, its value the last while it lasted, closed when the reading came back at 04:00.
            object[] alarm = null;
            using (var conn = new System.Data.SqlClient.SqlConnection(WorkflowData.ConnectionString))
            using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT Flag, FirstValue, Value, LimitValue, StartTime, EndTime FROM SensorAlertHistory WHERE SensorID = @p0", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@p0", high);
                using (var reader = cmd.ExecuteReader())
                {
                    Assert.That(reader.Read(), Is.True);
                    alarm = new object[6];
                    reader.GetValues(alarm);
                    // GetValues filled the six columns, and a second Read returning false proves
                    // there is exactly one alarm row.
                    Assert.That(reader.Read(), Is.False);
                }
            }
            // Times are shown as HH:mm and numbers in the invariant culture, so 0.7 never prints
            // as 0,7. The expected values are flag 1, first value 0.7, value 0.8, limit 0.5, start
            // 02:00 and end 04:00.
            Assert.That(string.Join(",", alarm.Select(v => v is DateTime t ? t.ToString("HH:mm") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))), Is.EqualTo("1,0.7,0.8,0.5,02:00,04:00"));
            // The calm sensor must have no alarm at all.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SensorAlertHistory WHERE SensorID = @p0", calm)), Is.EqualTo(0));
        }
    }
}
