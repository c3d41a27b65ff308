using System;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service, its solution and object-relation operations (S_): solutions, the solution's
    /// connections (ConfCenter/default/ConnectionString.xml), the console's login configuration, the
    /// database initialisation, the logs, the versions allowed, update packages and MongoDB transfers.
    /// The files a test changes are put back as they were.
    /// </summary>
    [TestFixture]
    public class OMSSolutionTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Solution = Path.Combine(Root, "ConfCenter", "default");

        private static JToken Q(string operationAndQuery)
        {
            return JToken.Parse(Site.Get("/rest/services/OMS.svc/" + operationAndQuery));
        }

        private static string E(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>Runs the test and puts the files back as they were (deleted where there was none).</summary>
        private static void Keeping(string[] files, Action test)
        {
            var saved = files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            try
            {
                test();
            }
            finally
            {
                for (int i = 0; i < files.Length; i++)
                {
                    if (saved[i] != null) File.WriteAllBytes(files[i], saved[i]);
                    else if (File.Exists(files[i])) File.Delete(files[i]);
                }
            }
        }

        private static readonly string Connections = Path.Combine(Solution, "ConnectionString.xml");
        private static readonly string State = Path.Combine(Solution, "OMS", "OMSState.txt");

        [Test]
        public void TheSolutionInUseIsChanged()
        {
            string other = Path.Combine(Root, "ConfCenter", "omstest");
            string app = Path.Combine(Root, "ConfCenter", "app.xml");
            Directory.CreateDirectory(other);
            File.Copy(Connections, Path.Combine(other, "ConnectionString.xml"), true);
            Keeping(new[] { app }, () =>
            {
                try
                {
                    Assert.That(Q("S_GetSolutionList")["root"].Select(s => (string)s["value"] + ":" + (bool)s["current"]), Is.EqualTo(new[] { "default:True", "omstest:False" }));
                    Assert.That(Q("S_GetSolutionModuleTree").First(n => (string)n["id"] == "solution")["children"].Select(n => (string)n["text"]), Is.EqualTo(new[] { "default", "omstest" }));
                    Assert.That((string)Q("S_ChangeSolution?solution=nosuch")["message"], Is.EqualTo("解决方案nosuch不存在"));
                    Assert.That((bool)Q("S_ChangeSolution?solution=omstest")["success"], Is.True);
                    Assert.That((string)Q("L_GetSolutionName")["message"], Is.EqualTo("omstest"));
                }
                finally
                {
                    Q("S_ChangeSolution?solution=default");
                    Directory.Delete(other, true);
                }
            });
            Assert.That((string)Q("L_GetSolutionName")["message"], Is.EqualTo("default"));
        }

        [Test]
        public void SqlServerConnectionsAreAddedTestedEditedAndDeleted()
        {
            Keeping(new[] { Connections }, () =>
            {
                Assert.That((bool)Q("S_AddSQLServerConnString?name=omssql&ip=" + E("127.0.0.1,1433") + "&dbName=CityInterface&userName=sa&password=city&keyID=")["success"], Is.True);
                Assert.That((string)Q("S_AddSQLServerConnString?name=omssql&ip=x&dbName=x&userName=x&password=x&keyID=")["message"], Is.EqualTo("连接名称omssql已存在"));
                Assert.That((string)Q("S_AddSQLServerConnString?name=" + E("1 a") + "&ip=x&dbName=x&userName=x&password=x&keyID=")["message"], Is.EqualTo("连接名称1 a不合法"));
                var listed = Q("S_GetSQLServerConnString?publicKey=")["root"].First(c => (string)c["name"] == "omssql");
                Assert.That(new[] { (string)listed["ip"], (string)listed["dbName"], (string)listed["userName"], (string)listed["password"] }, Is.EqualTo(new[] { "127.0.0.1,1433", "CityInterface", "sa", "****" }));
                Assert.That((string)Q("S_GetSQLServerConnectionTest?name=omssql")["message"], Is.EqualTo("连接成功"));

                Assert.That((bool)Q("S_EditSQLServerConnString?oldName=omssql&name=omssql2&ip=" + E("127.0.0.1,1") + "&dbName=CityInterface&userName=sa&password=city&keyID=")["success"], Is.True);
                Assert.That((bool)Q("S_GetSQLServerConnectionTest?name=omssql2")["success"], Is.False);
                Assert.That((string)Q("S_GetSQLServerConnectionTest?name=omssql")["message"], Is.EqualTo("连接omssql不存在"));
                Assert.That((bool)Q("S_DeleteConnString?name=omssql2")["success"], Is.True);
                Assert.That((string)Q("S_DeleteConnString?name=omssql2")["message"], Is.EqualTo("连接omssql2不存在"));
                Assert.That(File.ReadAllText(Connections), Does.Not.Contain("omssql"));
            });
        }

        [Test]
        public void OracleConnectionsAreKeptAndTestedWithOraclesClient()
        {
            Keeping(new[] { Connections }, () =>
            {
                Q("S_AddOracleConnString?name=omsora&dbName=orcl&userName=gis&password=gis&keyID=");
                Q("S_EditOracleConnString?oldName=omsora&name=omsora&dbName=orcl2&userName=gis&password=gis2&keyID=");
                var listed = Q("S_GetOracleConnString")["root"].Single(c => (string)c["name"] == "omsora");
                Assert.That((string)listed["dbName"] + "/" + (string)listed["userName"] + "/" + (string)listed["password"], Is.EqualTo("orcl2/gis/****"));
                Assert.That((string)Q("S_EditOracleConnString?oldName=nosuch&name=x&dbName=x&userName=x&password=x&keyID=")["message"], Is.EqualTo("连接nosuch不存在"));
                // orcl2 names no database the Oracle stand-in knows (a bare alias, no host/name): the test of the connection fails with its error.
                Assert.That((bool)Q("S_GetOracleConnectionTest?name=omsora")["success"], Is.False);
            });
        }

        [Test]
        public void MongoDBConnectionsAreKeptAsUrlsAndTested()
        {
            Keeping(new[] { Connections }, () =>
            {
                Q("S_AddMongoDBConnString?name=omsmongo&ip=127.0.0.1&port=27999&dbName=files&type=single&userName=u&password=p&replicaSet=&keyID=");
                Assert.That(File.ReadAllText(Connections), Does.Contain("<omsmongo dbType=\"mongodb\" type=\"single\">mongodb://u:p@127.0.0.1:27999/files</omsmongo>"));
                Q("S_EditMongoDBConnString?oldName=omsmongo&name=omsmongo&ip=127.0.0.1&port=27999&dbName=files2&type=replica&userName=u&password=p&replicaSet=rs0&keyID=");
                var listed = Q("S_GetMongoDBConnString?publicKey=")["root"].Single(c => (string)c["name"] == "omsmongo");
                Assert.That(new[] { (string)listed["port"], (string)listed["dbName"], (string)listed["type"], (string)listed["replicaSet"], (string)listed["password"] }, Is.EqualTo(new[] { "27999", "files2", "replica", "rs0", "*" }));
                // No MongoDB server runs at that port: the ping finds none; it finds the stand-in at the shipped file server's.
                Assert.That((bool)Q("S_MongoDBConnectionTest?name=omsmongo")["success"], Is.False);
                Assert.That((string)Q("S_MongoDBConnectionTest?name=filecenter")["message"], Is.EqualTo("连接成功"));
            });
        }

        [Test]
        public void UrlConnectionsAreKeptAndTested()
        {
            Keeping(new[] { Connections }, () =>
            {
                // The web server in front of the program (its answer, a 404 for /, counts).
                Assert.That((bool)Q("S_AddUrlConnString?name=omsurl&url=" + E("http://127.0.0.1:8117/"))["success"], Is.True);
                Assert.That((string)Q("S_AddUrlConnString?name=omsftp&url=" + E("ftp://127.0.0.1/"))["message"], Is.EqualTo("地址ftp://127.0.0.1/不是http(s)地址"));
                Assert.That((string)Q("S_GetUrlConnectionTest?name=omsurl")["message"], Does.StartWith("连接成功："));
                Q("S_EditUrlConnString?oldName=omsurl&name=omsurl&url=" + E("http://127.0.0.1:1/"));
                Assert.That(Q("S_GetUrlConnString")["root"].Single(c => (string)c["name"] == "omsurl")["url"].ToString(), Is.EqualTo("http://127.0.0.1:1/"));
                Assert.That((bool)Q("S_GetUrlConnectionTest?name=omsurl")["success"], Is.False);
            });
        }

        [Test]
        public void TheConsolesLoginIsConfiguredWithThePasswordHidden()
        {
            Keeping(new[] { Path.Combine(Solution, "OMS", "OMSConfig.txt") }, () =>
            {
                Assert.That((string)Q("S_GetOMSLoginConfig")["loginName"], Is.EqualTo("admin"));
                Assert.That((bool)Q("S_SetOMSLoginConfig?loginMode=0&loginName=omsadmin&password=secret1&UserImge=a.png&keyID=")["success"], Is.True);
                var config = Q("S_GetOMSLoginConfig");
                Assert.That((string)config["loginName"] + ":" + (string)config["password"] + ":" + (string)config["UserImge"], Is.EqualTo("omsadmin:*******:a.png"));
                // The hidden password sent back keeps the one saved.
                Q("S_SetOMSLoginConfig?loginMode=1&loginName=omsadmin&password=" + E("*******") + "&UserImge=a.png&keyID=");
                Assert.That((string)Q("S_GetOMSAdmin")["password"], Is.EqualTo("secret1"));
                Assert.That((string)Q("L_GetCheckUser?loginName=omsadmin&password=secret1&keyID=")["message"], Is.EqualTo("omsadmin"));
                Assert.That((string)Q("S_SetOMSLoginConfig?loginMode=0&loginName=&password=x&UserImge=&keyID=")["message"], Is.EqualTo("管理账号不能为空"));
            });
        }

        [Test]
        public void ConnectionRecordsAreKeptNewestFirstUpToTheirNumber()
        {
            Keeping(new[] { State, Path.Combine(Solution, "OMS", "ConnRecord.json") }, () =>
            {
                var config = Q("S_GetDataBaseConfig?publicKey=");
                Assert.That(new[] { (string)config["dbName"], (string)config["inUse"], (string)config["tableSQLDirName"], (string)config["maxConnectionRecordCount"] }, Is.EqualTo(new[] { "CityInterface", "1", "cityTable", "10" }));
                Assert.That(config["allSqlDir"].Select(d => (string)d), Does.Contain("cityTable"));
                Assert.That(Q("S_GetDataBaseList?ip=" + E("127.0.0.1,1433") + "&userName=sa&password=city&keyID=")["root"].Select(d => (string)d["value"]), Does.Contain("CityInterface"));
                Assert.That((string)Q("S_GetConnectionTest?ip=" + E("127.0.0.1,1433") + "&dbName=CityInterface&userName=sa&password=city&keyID=")["message"], Is.EqualTo("连接成功"));
                Assert.That((bool)Q("S_GetConnectionTest?ip=" + E("127.0.0.1,1") + "&dbName=CityInterface&userName=sa&password=city&keyID=")["success"], Is.False);

                Assert.That((bool)Q("S_SetMaxConnectionRecordCount?maxConnectionRecordCount=2")["success"], Is.True);
                foreach (string db in new[] { "a", "b", "c" }) Q("S_SaveConnection?ip=10.0.0.1&dbName=" + db + "&userName=sa&password=pw&keyID=");
                Q("S_UpdateConnDesc?ip=10.0.0.1&dbName=b&userName=sa&password=pw&desc=" + E("测试库") + "&keyID=");
                Assert.That(Q("S_GetConnRecord?publicKey=")["root"].Select(r => (string)r["dbName"] + ":" + (string)r["desc"] + ":" + (string)r["password"]), Is.EqualTo(new[] { "c::**", "b:测试库:**" }));
                Assert.That((string)Q("S_UpdateConnDesc?ip=10.0.0.1&dbName=a&userName=sa&password=pw&desc=x&keyID=")["message"], Is.EqualTo("没有该连接记录"));
                Assert.That((bool)Q("S_DeleteConn?rowIndex=0")["success"], Is.True);
                Assert.That(Q("S_GetConnRecord?publicKey=")["root"].Select(r => (string)r["dbName"]), Is.EqualTo(new[] { "b" }));
                Assert.That((string)Q("S_DeleteConn?rowIndex=5")["message"], Is.EqualTo("没有第5条连接记录"));
                Assert.That((bool)Q("S_SetMaxConnectionRecordCount?maxConnectionRecordCount=0")["success"], Is.False);
            });
        }

        [Test]
        public void TheDatabaseIsInitialisedFromItsScriptFolder()
        {
            string folder = Path.Combine(Root, "CityInterface", "DbInit", "Install", "SQL", "omstest");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "dbo.OMS_INIT_T.Table.sql"), "CREATE TABLE [dbo].[OMS_INIT_T]([ID] [int] IDENTITY(1,1) NOT NULL, [NAME] [nvarchar](50) NULL)\r\nGO\r\n");
            File.WriteAllText(Path.Combine(folder, "data.sql"), "INSERT INTO OMS_INIT_T (NAME) VALUES (N'初始')\r\nGO\r\n");
            Keeping(new[] { State }, () =>
            {
                try
                {
                    Assert.That((string)Q("S_SetTableSQLDirName?dirName=nosuch")["message"], Is.EqualTo("脚本文件夹nosuch不存在"));
                    Q("S_SetTableSQLDirName?dirName=omstest");
                    string db = "&dbName=CityInterface&userName=sa&password=city&keyID=";
                    Assert.That((bool)Q("S_InitDBv4?ip=" + E("127.0.0.1,1") + db)["success"], Is.False);
                    Assert.That((string)Q("S_InitDBv4?ip=" + E("127.0.0.1,1433") + db)["message"], Is.EqualTo("开始初始化数据库"));
                    JToken log = null;
                    for (int i = 0; i < 50 && (log == null || !(bool)log["finish"]); i++, Thread.Sleep(200)) log = Q("S_GetInitDBLog");
                    Assert.That((string)log["content"], Does.Contain("创建表OMS_INIT_T成功").And.Contain("执行data.sql成功").And.Contain("数据库初始化成功"));
                    Assert.That(WorkflowData.Scalar("SELECT NAME FROM OMS_INIT_T"), Is.EqualTo("初始"));

                    // The upgrade creates what is missing and leaves what is there.
                    WorkflowData.Execute("DROP TABLE OMS_INIT_T");
                    var upgraded = Q("S_DatabaseUpgrade?ip=" + E("127.0.0.1,1433") + db);
                    Assert.That((string)upgraded["message"], Does.Contain("创建表OMS_INIT_T成功"));
                    Assert.That((string)Q("S_DatabaseUpgrade?ip=" + E("127.0.0.1,1433") + db)["message"], Does.Contain("表OMS_INIT_T已存在"));

                    Assert.That((bool)Q("S_DeleteInitDBLog")["success"], Is.True);
                    Assert.That((string)Q("S_GetInitDBLog")["content"], Is.Empty);
                }
                finally
                {
                    Directory.Delete(folder, true);
                    WorkflowData.Execute("DROP TABLE IF EXISTS OMS_INIT_T");
                }
            });
        }

        /// <summary>The console's installation beside the service (a folder with Config\version.txt) with the log databases' templates in Resource.</summary>
        private static string Console()
        {
            string console = Path.Combine(Root, "OMSConsoleTest");
            Directory.CreateDirectory(Path.Combine(console, "Config"));
            Directory.CreateDirectory(Path.Combine(console, "Resource"));
            File.WriteAllText(Path.Combine(console, "Config", "version.txt"), "124");
            foreach (string table in new[] { "OperationLog", "ErrorLog" })
            {
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(console, "Resource", "OMS" + table + ".sqlite")))
                using (var command = new SQLiteCommand("CREATE TABLE IF NOT EXISTS " + table + " (ID INTEGER PRIMARY KEY AUTOINCREMENT, LogTime TEXT, IP TEXT, Function TEXT, Label TEXT, ShortInfo TEXT, Info TEXT, Stack TEXT)", connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            return console;
        }

        [Test]
        public void TheOperationAndErrorLogsAreKeptQueriedAndEmptied()
        {
            string console = Console();
            Keeping(new[] { State }, () =>
            {
                try
                {
                    Assert.That((string)Q("S_DeleteOMSLog?logType=operation")["message"], Is.EqualTo("操作日志"));
                    Assert.That((string)Q("S_DeleteOMSLog?logType=error")["message"], Is.EqualTo("错误日志"));
                    Assert.That((string)Q("S_SetOperationLogState?state=5")["message"], Is.EqualTo("操作日志状态应是0、1或2"));
                    Q("S_SetOperationLogState?state=1");
                    Assert.That(Site.Get("/rest/services/OMS.svc/S_GetOperationLogState"), Is.EqualTo("\"1\""));

                    // Each SQL of the jobs is an operation; one that fails is an error.
                    Q("Scada_GetSensorTypeList");
                    Q("Scada_GetStationOrDivision?tableName=OMSNoSuchTable&condition=");
                    var log = Q("S_GetOMSLog?logType=operation&startDate=&startTime=&endDate=&endTime=&IP=&function=&label=");
                    Assert.That(log["root"].Select(l => (string)l["label"]), Does.Contain("删除日志").And.Contain("SQL2|ScadaGetSensorType"));
                    var page = Q("S_GetOMSLogNew?logType=operation&startDate=&startTime=&endDate=&endTime=&IP=&function=&label=" + E("删除日志") + "&start=1&limit=5");
                    Assert.That((int)page["totalProperty"], Is.EqualTo(2));
                    Assert.That(page["root"].Select(l => (string)l["shortInfo"]), Is.EqualTo(new[] { "初始化操作日志" }));
                    Assert.That(Q("S_GetOMSLogDistinctLabel?logType=operation&startDate=&startTime=&endDate=&endTime=")["root"].Select(l => (string)l["value"]), Does.Contain("删除日志"));
                    Assert.That(Q("S_GetOMSLogDistinctFunction?logType=operation&startDate=&startTime=&endDate=&endTime=")["root"].Select(l => (string)l["value"]), Does.Contain("S_DeleteOMSLog"));
                    Assert.That(Q("S_GetOMSLogDistinctIP?logType=operation&startDate=&startTime=&endDate=&endTime=")["root"], Is.Not.Empty);
                    string first = (string)log["root"].Last()["ID"];
                    Assert.That((string)Q("S_GetOMSOperationLogDetail?ID=" + first)["info"], Is.EqualTo("初始化操作日志"));
                    Assert.That((string)Q("S_GetOMSOperationLogDetail?ID=987654")["message"], Is.EqualTo("没有ID为987654的日志"));
                    var times = Q("S_GetOMSLogInitTime?logType=operation&itemLength=1");
                    Assert.That((string)times["startDate"] + (string)times["startTime"], Is.EqualTo((string)times["endDate"] + (string)times["endTime"]));
                    string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                    Assert.That(Q("S_GetOMSLog?logType=operation&startDate=" + tomorrow + "&startTime=&endDate=&endTime=&IP=&function=&label=")["root"], Is.Empty);

                    var error = Q("S_GetOMSLog?logType=error&startDate=&startTime=&endDate=&endTime=&IP=&function=&label=")["root"].Single(l => (string)l["label"] == "SQL2|ScadaGetStationNameOrPartitionName");
                    Assert.That((string)Q("S_GetOMSErrorLogDetail?ID=" + (string)error["ID"])["info"], Does.Contain("OMSNoSuchTable"));
                    Assert.That((string)Q("S_GetOMSLogFileSize?logType=error")["message"], Does.EndWith("KB"));
                    Assert.That(System.Text.Encoding.ASCII.GetString(Site.GetBytes("/rest/services/OMS.svc/S_GetOMSOperationLogFile").Take(15).ToArray()), Is.EqualTo("SQLite format 3"));
                }
                finally
                {
                    Q("S_SetOperationLogState?state=2");
                    Directory.Delete(console, true);
                }
            });
        }

        [Test]
        public void TheServiceLogIsQueriedByDayAndByTime()
        {
            // The services' call log keeps the calls whose answer it can write (a string here).
            Site.Get("/rest/services/OMS.svc/S_GetOperationLogState");
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            JToken logged = null;
            // The service log is written in the background.
            for (int i = 0; i < 30 && (logged == null || !logged["root"].Any()); i++, Thread.Sleep(200))
                logged = Q("S_GetServiceLogNew?startTime=" + (now - 60000) + "&endTime=" + (now + 60000) + "&logType=1&IP=&module=&operation=S_GetOperationLogState&description=&start=0&limit=10");
            var item = logged["root"].First();
            Assert.That(new[] { (string)item["method"], (string)item["module"] }, Is.EqualTo(new[] { "GET", "CityServer.OMS" }));
            Assert.That((string)item["url"], Does.EndWith("/rest/services/OMS.svc/S_GetOperationLogState"));

            string day = DateTime.Now.ToString("yyyy-MM-dd");
            var byDay = Q("S_GetServiceLog?queryDate=" + day + "&startTime=00:00:00&endTime=23:59:59&logType=1&IP=&module=&operation=S_GetOperationLogState&start=0&limit=10&description=");
            Assert.That((int)byDay["totalProperty"], Is.GreaterThanOrEqualTo(1));
            Assert.That(Q("S_GetServiceLogCondition?queryDate=" + day + "&startTime=&endTime=&conditionType=3")["root"].Select(c => (string)c["value"]), Does.Contain("S_GetOperationLogState"));
            Assert.That(Q("S_GetServiceLogConditionNew?startTime=" + (now - 60000) + "&endTime=" + (now + 60000) + "&conditionType=2")["root"].Select(c => (string)c["value"]), Does.Contain("CityServer.OMS"));
            Assert.That((bool)Q("S_GetServiceLogConditionNew?startTime=" + now + "&endTime=" + now + "&conditionType=9")["success"], Is.False);
            Assert.That((bool)Q("S_GetServiceLogNew?startTime=today&endTime=now&logType=&IP=&module=&operation=&description=&start=0&limit=10")["success"], Is.False);
        }

        [Test]
        public void TheLoginsAreQueriedAndTheirValuesListed()
        {
            foreach (var row in new[] { new[] { "omsa", "2032-03-01 08:00:00", "PC" }, new[] { "omsb", "2032-03-01 09:00:00", "手机" }, new[] { "omsa", "2032-03-02 10:00:00", "PC" } })
                WorkflowData.Execute("INSERT INTO 用户登录记录表 (用户登录名, 用户名, 系统类型, 终端, IP, 登录时间) VALUES (@p0, @p0, N'业务系统', @p2, '10.0.0.9', @p1)", row[0], DateTime.Parse(row[1]), row[2]);
            var times = Q("S_GetOMSLoginLogInitTime?itemLength=2");
            Assert.That((string)times["startDate"] + " " + (string)times["startTime"], Is.EqualTo("2032-03-01 09:00:00"));

            string range = "startDate=2032-03-01&startTime=00:00&endDate=2032-03-02&endTime=23:59";
            var page = Q("S_GetLoginLog?" + range + "&loginName=omsa&userName=&systemType=" + E("全部") + "&terminal=&IP=&start=1&limit=5");
            Assert.That((int)page["totalProperty"], Is.EqualTo(2));
            Assert.That(page["root"].Select(l => (string)l["logTime"]), Is.EqualTo(new[] { "2032-03-02 10:00:00" }));
            Assert.That(Q("S_GetOMSLoginDistinctItems?columnName=terminal&" + range)["root"].Select(t => (string)t["value"]), Is.EqualTo(new[] { "PC", "手机" }));
            Assert.That((string)Q("S_GetOMSLoginDistinctItems?columnName=PASSWORD&" + range)["message"], Is.EqualTo("没有PASSWORD列"));
        }

        [Test]
        public void TheVersionsAllowedAreSetAndChecked()
        {
            Keeping(new[] { State }, () =>
            {
                Assert.That((string)Q("S_SetVersionValidType?validType=100,200")["message"], Is.EqualTo("100,200"));
                Assert.That((string)Q("S_GetVersionValidType")["maxVersion"], Is.EqualTo("200"));
                Assert.That((bool)Q("S_GetVersionValid")["success"], Is.True);
                Q("S_SetVersionValidType?validType=130,200");
                Assert.That((string)Q("S_GetVersionValid")["message"], Is.EqualTo("版本124不在允许的范围130-200内"));
                Assert.That((bool)Q("S_SetVersionValidType?validType=200,100")["success"], Is.False);
            });
        }

        [Test]
        public void AnUpdatePackageIsKeptForTheConsolesUpdate()
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("OMS.exe.config").Open()))
                writer.Write("new");
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + "/rest/services/OMS.svc/S_UploadPackage");
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            using (var body = request.GetRequestStream()) body.Write(zip.ToArray(), 0, (int)zip.Length);
            JToken kept;
            using (var response = (System.Net.HttpWebResponse)request.GetResponse()) kept = JToken.Parse(Site.Read(response));
            Assert.That((bool)kept["success"], Is.True, (string)kept["message"]);
            string file = (string)kept["message"];
            Assert.That(File.ReadAllBytes(file), Is.EqualTo(zip.ToArray()));
            File.Delete(file);
            Assert.That((string)JToken.Parse(Site.Post("/rest/services/OMS.svc/S_UploadPackage", "not a zip", "application/octet-stream"))["message"], Is.EqualTo("不是有效的升级包"));
        }

        [Test]
        public void StoredFilesAreCountedAndMovedIntoTheFileServerTheDictionaryNames()
        {
            string folder = Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles", "omstest");
            int before = int.Parse((string)Q("S_GetTFCountFromLocal")["message"]);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "moved");
            try
            {
                Assert.That(int.Parse((string)Q("S_GetTFCountFromLocal")["message"]), Is.EqualTo(before + 1));
                Assert.That((string)Q("S_GetTFCountFromMongo")["message"], Is.EqualTo("未配置MongoDB文件服务器"));
                Assert.That((string)Q("S_TransferFilesToMongoDB?localTransFilesCount=1")["message"], Is.EqualTo("未配置MongoDB文件服务器"));
                Assert.That(File.Exists(Path.Combine(folder, "a.txt")), Is.True);

                MongoFileServer.Name();
                int stored = int.Parse((string)Q("S_GetTFCountFromMongo")["message"]);
                Assert.That((string)Q("S_TransferFilesToMongoDB?localTransFilesCount=" + (before + 1))["message"], Is.EqualTo("转储完成"));
                Assert.That(int.Parse((string)Q("S_GetTFCountFromMongo")["message"]), Is.EqualTo(stored + before + 1));
                Assert.That(int.Parse((string)Q("S_GetTFCountFromLocal")["message"]), Is.EqualTo(0));
                Assert.That(Site.Get("/rest/services/filedownload.svc/download/omstest/a.txt"), Is.EqualTo("moved"));
                Assert.That((string)Q("S_GetTransferLog")["message"], Does.Contain("本地文件" + (before + 1) + "个"));
                Assert.That((bool)Q("S_DeleteTransferLogInfo")["success"], Is.True);
                Assert.That((string)Q("S_GetTransferLog")["message"], Is.Empty);
            }
            finally
            {
                MongoFileServer.Forget();
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
