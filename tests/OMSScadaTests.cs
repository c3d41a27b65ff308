/*
 * Exercises the Scada_ operations of the OMS REST service end to end. Each test calls the service
 * through Site, parses the JSON reply, and checks both the reply and the rows left behind through
 * WorkflowData. Small helpers build query strings, escaping free text, and create station types,
 * stations, sensor types and sensors that later steps rely on, returning their database IDs. Every
 * test creates what it needs under names starting with OMS, so no test depends on another having
 * run first. Some tests delete what they made at the end, while others leave rows behind.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's SCADA management, the Scada_ operations of the OMS service (rest/services/OMS.svc), on the
    /// monitoring tables of the scada connection (ConnectionString.xml: the stand-in's one database).
    /// </summary>
    [TestFixture]
    public class OMSScadaTests
    {
        /// <summary>
        /// Sends a GET to the OMS service with the operation and query already joined, and parses
        /// the body as a JSON object. Replies that are top-level arrays, such as the module tree,
        /// are parsed separately instead.
        /// </summary>
        private static JObject Q(string operationAndQuery)
        {
            return JObject.Parse(Site.Get("/rest/services/OMS.svc/" + operationAndQuery));
        }

        private static string E(string value)
        {
            // Percent-escapes free text such as the Chinese names so it survives in a query
            // string. Numeric IDs and plain codes are joined in unescaped by the callers.
            return Uri.EscapeDataString(value);
        }

        private static int AddType(string name)
        {
            // The reply is ignored and the new ID is read back by name, so the lookup relies on
            // station type names being unique, which the service enforces as the next tests show.
            Q("Scada_AddStationType?name=" + E(name) + "&siteImg=t.png");
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM StationType WHERE Name = @p0", name));
        }

        private static int AddStation(string name, int type, string number)
        {
            var added = Q("Scada_AddStation?name=" + E(name) + "&areaName=&stationTypeID=" + type + "&stationNo=" + number + "&x=1&y=2&minScale=&maxScale=&address=&tipVisible=0");
            Assert.That((bool)added["success"], Is.True, (string)added["message"]);
            // On success the service returns the new station's ID as text in the message field,
            // which is why it is parsed from there. The assertion above surfaces the message when
            // the add fails.
            return int.Parse((string)added["message"]);
        }

        private static int AddSensorType(string name)
        {
            // Sensor types are inserted straight into the table with a fixed unit rather than
            // through the service, and the ID is then looked up by name.
            WorkflowData.Execute("INSERT INTO SensorType (Name, Unit) VALUES (@p0, 'MPa')", name);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM SensorType WHERE Name = @p0", name));
        }

        private static void AddSensor(string id, string name, int station, int type)
        {
            // Sensor IDs are strings chosen by the caller, not generated, so the same id cannot be
            // added twice.
            Assert.That((bool)Q("Scada_AddSensor?id=" + id + "&name=" + E(name) + "&shortName=P&uplimit=1&lowlimit=0&tipVisible=1&stationID=" + station + "&sensorTypeID=" + type)["success"], Is.True);
        }

        [Test]
        public void TheMenuListsTheStationTypesAndAreaTypes()
        {
            int type = AddType("OMS菜单类型");
            Q("Scada_AddAreaType?name=" + E("OMS菜单分区"));
            // Parsed directly because the module tree is a top-level JSON array; the nodes with id
            // station and area hold the types as children.
            var tree = (JArray)JToken.Parse(Site.Get("/rest/services/OMS.svc/Scada_GetModuleTree?userMode=1"));
            var stations = tree.First(n => (string)n["id"] == "station")["children"];
            // A station type's node carries its database ID, as text, in clickType.
            Assert.That(stations.Any(n => (string)n["text"] == "OMS菜单类型" && (string)n["clickType"] == type.ToString()), Is.True);
            Assert.That(tree.First(n => (string)n["id"] == "area")["children"].Select(n => (string)n["text"]), Does.Contain("OMS菜单分区"));
        }

        [Test]
        public void StationTypesAreKeptUniqueAndWhileStationsUseThem()
        {
            int type = AddType("OMS类型甲");
            // Adding a name that already exists fails with a message that quotes the name.
            Assert.That((string)Q("Scada_AddStationType?name=" + E("OMS类型甲") + "&siteImg=")["message"], Is.EqualTo("类型名称OMS类型甲已存在"));
            int other = AddType("OMS类型乙");
            // Renaming another type onto a taken name is refused too, while renaming the first
            // type to a free name succeeds.
            Assert.That((bool)Q("Scada_EditStationType?id=" + other + "&name=" + E("OMS类型甲") + "&siteImg=")["success"], Is.False);
            Assert.That((bool)Q("Scada_EditStationType?id=" + type + "&name=" + E("OMS类型丙") + "&siteImg=c.png")["success"], Is.True);

            int station = AddStation("OMS类型站", type, "T1");
            var one = Q("Scada_GetStationType?id=" + type)["root"];
            // Once a station uses the type, the single-type lookup reports a count of 1 alongside
            // the new name and image, joined here as name:count:image.
            Assert.That(one.Select(t => (string)t["Name"] + ":" + (int)t["count"] + ":" + (string)t["siteImg"]), Is.EqualTo(new[] { "OMS类型丙:1:c.png" }));
            Assert.That(Q("Scada_GetStationTypeList")["root"].Select(t => (string)t["Name"]), Does.Contain("OMS类型乙"));

            // Deletion is blocked while any station belongs to the type, and the message carries
            // the count, 1 here. Deleting the station first lets the type go.
            Assert.That((string)Q("Scada_DeleteStationType?id=" + type)["message"], Is.EqualTo("有1个驻守地属于该类型，不能删除"));
            Q("Scada_DeleteStation?id=" + station);
            Assert.That((bool)Q("Scada_DeleteStationType?id=" + type)["success"], Is.True);
            // After deletion, the lookup returns an empty root rather than an error.
            Assert.That(Q("Scada_GetStationType?id=" + type)["root"], Is.Empty);
        }

        [Test]
        public void StationsAreAddedEditedHookedUpFoundAndDeleted()
        {
            int type = AddType("OMS站类");
            int station = AddStation("OMS一号站", type, "S1");
            // A second add with the same name and number is rejected, and the message quotes both.
            Assert.That((string)Q("Scada_AddStation?name=" + E("OMS一号站") + "&areaName=&stationTypeID=" + type + "&stationNo=S1&x=&y=&minScale=&maxScale=&address=&tipVisible=0")["message"], Is.EqualTo("驻守地OMS一号站（S1）已存在"));

            // One edit rewrites name, number, area and alias; type and trans are left empty here,
            // while the status test below sends type=setUp.
            Assert.That((bool)Q("Scada_EditStation?id=" + station + "&type=&trans=&name=" + E("OMS二号站") + "&stationNo=S2&siteImg=&areaName=" + E("东区") + "&stationTypeID=" + type + "&x=3&y=4&minScale=&maxScale=&address=&tipVisible=0&aliasName=" + E("二站"))["success"], Is.True);
            // Hooking up overwrites the coordinates set by the edit, so X reads 10 afterwards
            // rather than 3; it also stores the GIS layer and OID.
            Assert.That((bool)Q("Scada_HookUpStation?id=" + station + "&x=10&y=20&gisNum=G7&gisLayer=" + E("阀门") + "&oid=7")["success"], Is.True);
            // Single() also asserts that exactly one station has this type.
            var row = Q("Scada_GetStation?stationTypeID=" + type)["root"].Single();
            Assert.That(new[] { (string)row["Name"], (string)row["AliasName"], (string)row["areaName"], (string)row["gisLayer"], (string)row["OID"], (string)row["staTypeName"] },
                Is.EqualTo(new[] { "OMS二号站", "二站", "东区", "阀门", "7", "OMS站类" }));
            Assert.That((double)row["X"], Is.EqualTo(10));
            // Searching by a name fragment returns matches with their station type's name as
            // parentName.
            Assert.That(Q("Scada_FindStationItem?key=" + E("OMS二号"))["root"].Select(s => (string)s["parentName"]), Is.EqualTo(new[] { "OMS站类" }));

            Q("Scada_DeleteStation?id=" + station);
            // A deleted station no longer appears in the full list.
            Assert.That(Q("Scada_GetStationList")["root"].Select(s => (int)s["ID"]), Does.Not.Contain(station));
        }

        [Test]
        public void AStationsEditAndBatchEditStoreTheSameStatus()
        {
            int type = AddType("OMS状态站类");
            int station = AddStation("OMS状态站", type, "S9");
            Q("Scada_EditStation?id=" + station + "&type=&trans=&name=" + E("OMS状态站") + "&stationNo=S9&siteImg=&areaName=&stationTypeID=" + type + "&x=1&y=2&minScale=&maxScale=&address=&tipVisible=0&aliasName=");
            // The status column is read after a plain edit, and then a setUp edit with mostly
            // empty fields is sent. The column must hold the same value afterwards, so the test
            // compares the two writes rather than fixing the value.
            object edited = WorkflowData.Scalar("SELECT 是否停用 FROM Station WHERE ID = @p0", station);
            Q("Scada_EditStation?id=" + station + "&type=setUp&trans=&name=&stationNo=&siteImg=&areaName=&stationTypeID=" + type + "&x=&y=&minScale=&maxScale=&address=&tipVisible=0&aliasName=");
            Assert.That(edited, Is.EqualTo(WorkflowData.Scalar("SELECT 是否停用 FROM Station WHERE ID = @p0", station)));
            Q("Scada_DeleteStation?id=" + station);
        }

        [Test]
        public void SensorsAreKeyedByTheirIdAndListedByStation()
        {
            int type = AddType("OMS设备站类");
            int station = AddStation("OMS设备站", type, "D1");
            int sensorType = AddSensorType("OMS压力");
            AddSensor("OMS-P1", "OMS出厂压力", station, sensorType);
            // The duplicate check is on the id alone; the other fields in this request are empty
            // or different.
            Assert.That((string)Q("Scada_AddSensor?id=OMS-P1&name=x&shortName=&uplimit=&lowlimit=&tipVisible=1&stationID=" + station + "&sensorTypeID=" + sensorType)["message"], Is.EqualTo("设备编号OMS-P1已存在"));

            // oldID picks the row to edit and id gives its new key, so passing the same value
            // keeps the key.
            Assert.That((bool)Q("Scada_EditSensor?oldID=OMS-P1&id=OMS-P1&name=" + E("OMS进厂压力") + "&shortName=P&uplimit=5&lowlimit=1&tipVisible=0&stationID=" + station + "&sensorTypeID=" + sensorType + "&conName=c&alarmState=1")["success"], Is.True);
            var sensor = Q("Scada_GetSensor?stationID=" + station + "&sensorTypeID=" + sensorType)["root"].Single();
            // Numeric and flag fields come back as strings, so they are compared as text.
            Assert.That(new[] { (string)sensor["Name"], (string)sensor["Uplimit"], (string)sensor["TipVisible"], (string)sensor["alarmState"] }, Is.EqualTo(new[] { "OMS进厂压力", "5", "1", "1" }));

            // This route uses a path form rather than a Scada_ name, and it groups each station's
            // sensors under its stationName.
            var group = Q("scada/getStationSensors")["root"].Single(s => (string)s["stationName"] == "OMS设备站");
            Assert.That(group["sensors"].Select(s => (string)s["ID"]), Is.EqualTo(new[] { "OMS-P1" }));
            Assert.That(Q("Scada_FindSensorItem?key=" + E("OMS进厂"))["root"].Select(s => (string)s["parentName"]), Is.EqualTo(new[] { "OMS设备站" }));
            Assert.That(Q("Scada_GetSensorList")["root"].Select(s => (string)s["ID"]), Does.Contain("OMS-P1"));

            Q("Scada_DeleteSensor?id=OMS-P1");
            Assert.That(Q("Scada_GetSensorList")["root"].Select(s => (string)s["ID"]), Does.Not.Contain("OMS-P1"));
        }

        [Test]
        public void SensorTypesAreRenamedUniquelyAndDeleted()
        {
            int a = AddSensorType("OMS流量"), b = AddSensorType("OMS浊度");
            // Renaming onto an existing sensor type name is refused; renaming to a free name then
            // succeeds, and both names are listed.
            Assert.That((string)Q("Scada_EditSensorType?id=" + b + "&name=" + E("OMS流量"))["message"], Is.EqualTo("设备类型OMS流量已存在"));
            Assert.That((bool)Q("Scada_EditSensorType?id=" + b + "&name=" + E("OMS余氯"))["success"], Is.True);
            Assert.That(Q("Scada_GetSensorType")["root"].Select(t => (string)t["Name"]), Does.Contain("OMS余氯").And.Contain("OMS流量"));
            // The reply to the delete is not checked; only type a's absence from the list is
            // asserted.
            Q("Scada_DeleteSensorType?id=" + a);
            Assert.That(Q("Scada_GetSensorTypeList")["root"].Select(t => (string)t["Name"]), Does.Not.Contain("OMS流量"));
        }

        [Test]
        public void RealTimeAndHistoryReadingsArePagedAcrossTheDayTables()
        {
            int station = AddStation("OMS读数站", AddType("OMS读数站类"), "R1");
            int sensorType = AddSensorType("OMS读数压力");
            AddSensor("9101", "OMS读数甲", station, sensorType);
            AddSensor("9102", "OMS读数乙", station, sensorType);
            // Only sensor 9101 gets a live reading; 9102 has none.
            WorkflowData.Execute("INSERT INTO SensorRealTime (SensorID, LastTime, LastValue) VALUES (9101, '2031-01-02 03:00:00', 0.31)");

            var page = Q("Scada_GetSensorRealTimeData?stationName=" + E("OMS读数站") + "&stationtypeName=&sensorName=&sensortypeName=&start=1&limit=1");
            // Paging uses start and limit: the total counts both sensors of the station, while
            // start=1, limit=1 returns only the second row, 9102, whose lastvalue is empty because
            // it has no reading.
            Assert.That((int)page["totalProperty"], Is.EqualTo(2));
            Assert.That(page["root"].Select(r => (string)r["sensorName"] + ":" + (string)r["lastvalue"]), Is.EqualTo(new[] { "OMS读数乙:" }));
            // A non-numeric limit yields an error message in the reply rather than a failed
            // request.
            Assert.That((string)Q("Scada_GetSensorRealTimeData?stationName=&stationtypeName=&sensorName=&sensortypeName=&start=0&limit=x")["message"], Is.EqualTo("limit不是数值类型！"));

            foreach (string day in new[] { "20310102", "20310103" })
            {
                // History is split into one table per day, named HIS followed by yyyyMMdd. Each
                // table gets one reading at 01:00 of its day, built from the day plus hour 01.
                WorkflowData.Execute("CREATE TABLE HIS" + day + " (SensorID int, PT datetime, PV float)");
                WorkflowData.Execute("INSERT INTO HIS" + day + " VALUES (9101, @p0, 0.3)", DateTime.ParseExact(day + "01", "yyyyMMddHH", null));
            }
            // From one day's evening to the next day's later evening: both day tables, none beyond.
            var history = Q("Scada_GetSensorHistory?stationTypeName=&stationName=&sensorTypeName=&sensorName=" + E("OMS读数甲") + "&stime=" + E("2031-01-02 00:00:00") + "&etime=" + E("2031-01-03 23:00:00") + "&start=0&limit=10");
            // The range spans both day tables, so one row from each is found, ordered by time; the
            // service's message is shown on failure.
            Assert.That((int)history["totalProperty"], Is.EqualTo(2), (string)history["message"]);
            Assert.That(history["root"].Select(r => (DateTime)r["PT"]), Is.EqualTo(new[] { new DateTime(2031, 1, 2, 1, 0, 0), new DateTime(2031, 1, 3, 1, 0, 0) }));
            // A range whose day tables don't exist gives an empty root rather than an error.
            Assert.That(Q("Scada_GetSensorHistory?stationTypeName=&stationName=&sensorTypeName=&sensorName=&stime=" + E("2031-02-01 00:00:00") + "&etime=" + E("2031-02-01 01:00:00") + "&start=0&limit=10")["root"], Is.Empty);
            // Times that can't be parsed make the call fail.
            Assert.That((bool)Q("Scada_GetSensorHistory?stationTypeName=&stationName=&sensorTypeName=&sensorName=&stime=x&etime=y&start=0&limit=10")["success"], Is.False);

            // With type 站点 the list holds sensor IDs; both sensors get upper limit 9, so the sum
            // is 18.
            Assert.That((bool)Q("scada/updateSensorLimit?type=" + E("站点") + "&list=9101,9102&uplimit=9&lowlimit=3")["success"], Is.True);
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT SUM(Uplimit) FROM Sensor WHERE ID IN ('9101', '9102')")), Is.EqualTo(18));
            // With type 类型 the list holds sensor type IDs instead, so every sensor of that type
            // gets lower limit 2 and the two sum to 4.
            Q("scada/updateSensorLimit?type=" + E("类型") + "&list=" + sensorType + "&uplimit=8&lowlimit=2");
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT SUM(Lowlimit) FROM Sensor WHERE ID IN ('9101', '9102')")), Is.EqualTo(4));
        }

        [Test]
        public void AreasAndTheirTypesHoldStations()
        {
            Q("Scada_AddAreaType?name=" + E("OMS一区"));
            // Area types are stored in StationDivision, and the new ID is read back by name.
            int area = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM StationDivision WHERE NAME = @p0", "OMS一区"));
            Assert.That(Q("Scada_GetAreaType")["root"].Select(a => (string)a["NAME"]), Does.Contain("OMS一区"));

            // Adding to an area creates a station in that division, and as with stations the new
            // ID comes back as the message.
            var added = Q("Scada_AddArea?name=" + E("OMS区站") + "&areaName=&stationTypeID=1&DivisionID=" + area + "&stationNo=A1&x=&y=&minScale=&maxScale=&address=&tipVisible=0");
            int station = int.Parse((string)added["message"]);
            // Repeating the same name and number is rejected.
            Assert.That((bool)Q("Scada_AddArea?name=" + E("OMS区站") + "&areaName=&stationTypeID=1&DivisionID=" + area + "&stationNo=A1&x=&y=&minScale=&maxScale=&address=&tipVisible=0")["success"], Is.False);
            Assert.That(Q("Scada_GetArea?ArearTypeID=" + area)["root"].Select(s => (int)s["ID"]), Is.EqualTo(new[] { station }));

            // Out of every area (DivisionID empty), listed under 0.
            Q("Scada_EditArea?id=" + station + "&type=&trans=&name=" + E("OMS区站乙") + "&stationNo=A2&siteImg=&areaName=&stationTypeID=1&DivisionID=&x=&y=&minScale=&maxScale=&address=&tipVisible=1");
            Assert.That(Q("Scada_GetArea?ArearTypeID=0")["root"].Select(s => (string)s["Name"]), Does.Contain("OMS区站乙"));
            // Renaming and then deleting the area type must leave no StationDivision row with the
            // OMS prefix.
            Q("Scada_EditAreaType?id=" + area + "&name=" + E("OMS二区"));
            Q("Scada_DeleteAreaType?id=" + area);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM StationDivision WHERE NAME LIKE 'OMS%'"), Is.EqualTo(0));
        }

        [Test]
        public void AnotherDatabasesTableIsReadIntoTheStations()
        {
            // A table in the scada database serves as the source for the import operations below.
            WorkflowData.Execute("CREATE TABLE OMS外部站点 (编号 nvarchar(20), 名称 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO OMS外部站点 VALUES ('W1', N'OMS外一站'), ('W2', N'OMS外二站')");
            // Listing databases takes the server and login as parameters, and the result must
            // include the CityInterface database.
            Assert.That(Q("Scada_GetDataBaseList?datasource=127.0.0.1,1433&userid=sa&password=city&keyID=")["root"].Select(d => (string)d["name"]), Does.Contain("CityInterface"));
            Assert.That(Q("Scada_GetTableAndViewList?con=scada")["root"].Select(t => (string)t["name"]), Does.Contain("OMS外部站点"));
            Assert.That(Q("Scada_GetTargetTableList")["root"].Select(t => (string)t["name"]), Has.Some.EqualTo("SensorType").IgnoreCase);
            // An unknown connection name yields a message that names it.
            Assert.That((string)Q("Scada_GetTableAndViewList?con=nosuch")["message"], Is.EqualTo("连接nosuch不存在"));

            // Field listing gives each column's name, type and declared length, joined here as
            // name:type:length.
            Assert.That(Q("Scada_GetFields?tableName=" + E("OMS外部站点") + "&con=scada")["root"].Select(f => (string)f["col_name"] + ":" + (string)f["type_name"] + ":" + (string)f["长度"]),
                Is.EqualTo(new[] { "编号:nvarchar:20", "名称:nvarchar:50" }));
            var info = Q("Scada_GetFieldInfo?con=scada&tableNameSource=" + E("OMS外部站点") + "&tableNameTarget=Station");
            Assert.That(info["source"].Select(f => (string)f["字段名"]), Is.EqualTo(new[] { "编号", "名称" }));
            // The target side marks Station's ID with 1 in the 标识 field.
            Assert.That(info["target"].First(f => (string)f["字段名"] == "ID")["标识"].ToString(), Is.EqualTo("1"));

            // Arbitrary SQL is sent as a JSON POST body with a text/plain content type. The reply
            // holds column names and rows as arrays, so index 1 is the second row by 编号.
            var rows = JObject.Parse(Site.Post("/rest/services/OMS.svc/Scada_ExecuteDataTable", "{\"con\":\"scada\",\"sql\":\"select 编号, 名称 from OMS外部站点 order by 编号\"}", "text/plain"));
            Assert.That(rows["fieldList"].Select(f => (string)f), Is.EqualTo(new[] { "编号", "名称" }));
            Assert.That(rows["dataArray"][1].Select(v => (string)v), Is.EqualTo(new[] { "W2", "OMS外二站" }));

            string mapping = "{\"source\":\"OMS外部站点\",\"target\":\"Station\",\"fields\":[{\"source\":\"编号\",\"target\":\"StationNO\"},{\"source\":\"名称\",\"target\":\"Name\"}]}";
            // The mapping copies 编号 into StationNO and 名称 into Name, and the message reports the
            // number of rows copied, 2.
            Assert.That((string)Q("Scada_StartSyncData?con=scada&tableFieldInfo=" + E(mapping))["message"], Is.EqualTo("2"));
            Assert.That(WorkflowData.Scalar("SELECT StationNO FROM Station WHERE Name = 'OMS外二站'"), Is.EqualTo("W2"));
            string wrong = "{\"source\":\"OMS外部站点\",\"target\":\"Station\",\"fields\":[{\"source\":\"地址\",\"target\":\"Address\"}]}";
            // A mapping that names a source column absent from the table is refused, with the
            // table and column quoted.
            Assert.That((string)Q("Scada_StartSyncData?con=scada&tableFieldInfo=" + E(wrong))["message"], Is.EqualTo("源表OMS外部站点没有字段地址"));

            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM Station WHERE Name = 'OMS外二站'"));
            // condition is passed through as a raw SQL filter on the named table.
            Assert.That(Q("Scada_GetStationOrDivision?tableName=Station&condition=" + E("ID=" + id))["root"].Select(s => (string)s["Name"]), Is.EqualTo(new[] { "OMS外二站" }));
            // A table name containing a space, as with an alias, is refused.
            Assert.That((string)Q("Scada_GetStationOrDivision?tableName=" + E("Station s") + "&condition=")["message"], Is.EqualTo("表名不合法"));
            WorkflowData.Execute("CREATE TABLE [OMS分区-二期] (ID int, Name nvarchar(50)); INSERT INTO [OMS分区-二期] VALUES (1, N'OMS二期一区')");
            // A name that needs brackets because of its hyphen is still accepted and read.
            Assert.That(Q("Scada_GetStationOrDivision?tableName=" + E("OMS分区-二期") + "&condition=")["root"].Select(s => (string)s["Name"]), Is.EqualTo(new[] { "OMS二期一区" }));
        }
    }
}
