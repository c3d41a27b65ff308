/*
 * Drives the sample service over HTTP and checks each answer against state the test sets up or
 * reads back itself. That state lives in three places: rows in the workflow SQL Server database
 * reached through the ConnectionString app setting, files under the CityTemp folder two levels
 * above the test directory, and the SQLite log database. Scalar opens one connection per
 * statement. SetGroup5 builds on it to put the 机构ID 5 row into a known state and hand back its
 * earlier name, so each test that changes that row restores it in a finally block. Workbook makes
 * one in-memory .xls that serves both as a file dropped into CityTemp and as the multipart body
 * sent by Upload.
 */
using System;
using System.Configuration;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 215_CityServerSample at rest/services/sample.svc: the sample jobs (arithmetic, objects, the
    /// work-flow body, the database, JSON/Excel files in CityTemp, uploads, downloads, the log).
    /// Identify asks the GIS server for the feature at a point (tests/GisMaps/sample.json).
    /// </summary>
    [TestFixture]
    public class SampleTests
    {
        private const string Service = "/rest/services/sample.svc";

        /// <summary>
        /// Root is two directories above the NUnit test directory, and CityTemp and the log
        /// database are resolved from it. The file checks below therefore expect the service to
        /// write its files and its log under this same root.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string CityTemp = Path.Combine(Root, "CityTemp");
        private static readonly string LogDb = Path.Combine(Root, "Log", "CityServerLog.db");

        /// <summary>
        /// Each call opens and disposes its own connection, so no two statements share a connection
        /// or a transaction. ExecuteScalar gives the first column of the first row, null when the
        /// query yields no rows, and DBNull when that column is NULL. Inserts and updates run
        /// through here too and simply answer null.
        /// </summary>
        private static object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                // A SqlParameter can belong to only one parameter collection, so every call must
                // be given new parameter objects rather than ones already used in an earlier call.
                command.Parameters.AddRange(parameters);
                return command.ExecuteScalar();
            }
        }

        /// <summary>The group 机构ID = 5 that DatabaseOperation_2 and _3 use, named as given; answers its name before.</summary>
        private static object SetGroup5(object name)
        {
            // The old name is read before anything changes. It is null when no 机构ID 5 row exists
            // and DBNull when the row exists with a NULL name.
            object before = Scalar("select 名称 from FLOW_GROUPS where 机构ID = 5");
            // Counting first decides between insert and update, so the row exists after the call
            // whether or not it existed before.
            if (Convert.ToInt32(Scalar("select count(*) from FLOW_GROUPS where 机构ID = 5")) == 0)
                Scalar("insert into FLOW_GROUPS (机构ID, 名称) values (5, @name)", new SqlParameter("@name", name));
            else
                Scalar("update FLOW_GROUPS set 名称 = @name where 机构ID = 5", new SqlParameter("@name", name));
            // A SqlParameter whose Value is null counts as not supplied and makes the command
            // fail. Turning a missing row into DBNull keeps the later restore call working: it
            // then writes a row with a NULL name rather than failing, so the row stays behind
            // after the test.
            return before ?? DBNull.Value;
        }

        /// <summary>
        /// Row i of the sheet gets one string cell per item of rows[i], in column order, and rows
        /// may have different lengths. The workbook is written to memory in the legacy .xls format
        /// that HSSFWorkbook produces.
        /// </summary>
        private static byte[] Workbook(params string[][] rows)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("数据字典");
            for (int i = 0; i < rows.Length; i++)
            {
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < rows[i].Length; j++)
                    row.CreateCell(j).SetCellValue(rows[i][j]);
            }
            using (var ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A title row, a header row and two entries: level 1 entry 10 and its level 2 child 11.
        /// Row index 3, column 2 holds 铸铁, which the Excel test reads back.
        /// </summary>
        private static readonly byte[] Dictionary = Workbook(
            new[] { "数据字典" },
            new[] { "层级", "编号", "名称", "值" },
            new[] { "1", "10", "管材", "" },
            new[] { "2", "11", "铸铁", "ZT" });

        /// <summary>
        /// Builds one multipart part by hand under the given field name and file name, typed
        /// application/vnd.ms-excel. The boundary carries a new GUID so it is not expected to occur
        /// inside the workbook bytes. The CRLF before the closing delimiter belongs to the
        /// delimiter, not to the file content.
        /// </summary>
        private static string Upload(string field, string fileName, byte[] content)
        {
            string boundary = "----sample" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/vnd.ms-excel\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(content, 0, content.Length);
            body.Write(tail, 0, tail.Length);

            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Service + "/ImportDataDictionary");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (var stream = request.GetRequestStream())
                body.WriteTo(stream);
            // HttpWebRequest.GetResponse throws on an error status, so all four upload cases are
            // expected to come back with a success status and a false success element.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                XElement result = XElement.Parse(Site.Read(response));
                // Elements are looked up in the root's own namespace. A missing element casts to a
                // null string, which concatenates as empty, so "true|" means success with no
                // message text.
                return (string)result.Element(result.Name.Namespace + "success") + "|" + (string)result.Element(result.Name.Namespace + "message");
            }
        }

        [Test]
        public void Sample1AddsTheTwoNumbers()
        {
            // The sum 19 + 23 = 42 comes back as the plain body text.
            Assert.That(Site.Get(Service + "/Sample_1?a=19&b=23"), Is.EqualTo("42"));
        }

        [Test]
        public void Sample2AnswersTheStudent()
        {
            JObject student = JObject.Parse(Site.Get(Service + "/Sample_2"));
            Assert.That((string)student["studentName"], Is.EqualTo("张三"));
            Assert.That((string)student["studentNo"], Is.EqualTo("1234567890"));
            Assert.That((int)student["age"], Is.EqualTo(20));
        }

        [Test]
        public void BreakSurfaceTaskAnswersByQueryAndByPostedForm()
        {
            // The same task is reached with the parameter spelled break_Surface_As_Json in the
            // query and breakSurfaceAsJson in a posted form; %7B%7D is an escaped "{}". Both forms
            // are expected to answer true.
            Assert.That(Site.Get(Service + "/map1/breakSurface/execute?f=json&break_Surface_As_Json=%7B%7D"), Is.EqualTo("true"));
            Assert.That(Site.Post(Service + "/map1/breakSurface/execute", "f=json&breakSurfaceAsJson=%7B%7D", "application/x-www-form-urlencoded"), Is.EqualTo("true"));
        }

        [Test]
        public void CaseHandOverAnswersThePostedCaseNumberAndRefusesNoCase()
        {
            // The answer is an XML-serialized string, so the case number is matched inside its
            // closing string element. A JSON body of just null is expected to fail with HTTP 500;
            // Send is used here because the status code has to be read.
            Assert.That(Site.Post(Service + "/WorkFlow/CaseHandOver", "{\"CaseNO\":\"AJ-2017-0001\",\"flowName\":\"维修\",\"stepID\":3}"), Does.Contain(">AJ-2017-0001</string>"));
            using (var response = Site.Send("POST", Service + "/WorkFlow/CaseHandOver", "null"))
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
        }

        [Test]
        public void CheckFileAnswersSuccess()
        {
            Assert.That((bool)JObject.Parse(Site.Get(Service + "/Login/CheckFile"))["success"], Is.True);
        }

        [Test]
        public void DatabaseOperation1CountsTheUsers()
        {
            // A user is inserted first so the table holds at least one row, then the total is read
            // directly. The service must answer that same number, so nothing else may write
            // FLOW_USERS between the read and the call.
            Scalar("insert into FLOW_USERS (名称, 工号) values (@name, 'S-1')", new SqlParameter("@name", "样例用户"));
            int count = Convert.ToInt32(Scalar("select count(*) from FLOW_USERS"));
            Assert.That(Site.Get(Service + "/DatabaseOperation_1"), Is.EqualTo(count.ToString()));
        }

        [Test]
        public void DatabaseOperation2ReadsTheNameOfGroup5OrEmptyForNull()
        {
            // The random suffix means a value left over from an earlier run cannot pass the check.
            string name = "样例组-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            object before = SetGroup5(name);
            try
            {
                Assert.That((string)JToken.Parse(Site.Get(Service + "/DatabaseOperation_2")), Is.EqualTo(name));
                // With the name set to NULL, the service is expected to answer an empty JSON
                // string, not JSON null.
                SetGroup5(DBNull.Value);
                Assert.That((string)JToken.Parse(Site.Get(Service + "/DatabaseOperation_2")), Is.EqualTo(""));
            }
            finally
            {
                SetGroup5(before);
            }
        }

        [Test]
        public void DatabaseOperation3RenamesGroup5()
        {
            // A known name is put in first so that the service's rename to webgis管理员 shows up as a
            // change. The service's answer is expected to be the text 1.
            object before = SetGroup5("样例组");
            try
            {
                Assert.That(Site.Get(Service + "/DatabaseOperation_3"), Is.EqualTo("1"));
                Assert.That(Scalar("select 名称 from FLOW_GROUPS where 机构ID = 5"), Is.EqualTo("webgis管理员"));
            }
            finally
            {
                SetGroup5(before);
            }
        }

        [Test]
        public void JsonOperationWritesTheSampleObjectToCityTemp()
        {
            // The file is deleted first, so reading it afterwards proves that this call wrote it.
            // itemList[3] is the fourth item of the written list.
            string file = Path.Combine(CityTemp, "JsonSampleClass.txt");
            File.Delete(file);
            Assert.That(Site.Get(Service + "/JsonOperation"), Is.EqualTo("true"));
            JObject written = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
            Assert.That((string)written["objName"], Is.EqualTo("name"));
            Assert.That((double)written["objLength"], Is.EqualTo(3.1415926));
            Assert.That((string)written["itemList"][3]["itemName"], Is.EqualTo("丁"));
            Assert.That((string)written["attributes"]["材质"], Is.EqualTo("铁"));
        }

        [Test]
        public void ExcelOperationReadsTheDictionaryWorkbookOfCityTempAndNeedsIt()
        {
            string file = Path.Combine(CityTemp, "数据字典列表.xls");
            File.Delete(file);
            // Without the workbook, the call is expected to fail with HTTP 500 and name the
            // missing file in its body. The workbook is then written, the call repeated, and cell
            // (3, 2) read again to see the file still holds 铸铁.
            using (var response = Site.Send("GET", Service + "/ExcelOperation"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("数据字典列表.xls"));
            }
            File.WriteAllBytes(file, Dictionary);
            try
            {
                Assert.That(Site.Get(Service + "/ExcelOperation"), Is.EqualTo("true"));
                using (var fs = File.OpenRead(file))
                    Assert.That(new HSSFWorkbook(fs).GetSheetAt(0).GetRow(3).GetCell(2).StringCellValue, Is.EqualTo("铸铁"));
            }
            finally
            {
                // Removing the workbook again means every run starts with the failing case.
                File.Delete(file);
            }
        }

        [Test]
        public void ImportDataDictionaryTakesAnXlsWorkbookAndRefusesOthers()
        {
            // The good workbook under the field photo-path succeeds with no message. An empty file
            // and a CSV text named .xls each get their own refusal. The same workbook under the
            // field name file is refused with a parse error, so the field name matters.
            Assert.That(Upload("photo-path", "数据字典.xls", Dictionary), Is.EqualTo("true|"));
            Assert.That(Upload("photo-path", "empty.xls", new byte[0]), Is.EqualTo("false|请选择上传文件"));
            Assert.That(Upload("photo-path", "text.xls", Encoding.UTF8.GetBytes("层级,编号,名称,值\r\n1,10,管材,\r\n")), Does.StartWith("false|提取数据字典信息时遇到错误:"));
            Assert.That(Upload("file", "数据字典.xls", Dictionary), Does.StartWith("false|解析上传文件时遇到错误:"));
        }

        [Test]
        public void DownloadFileWritesTheFileUnderTheSolutionsNoticeExportFolder()
        {
            // The file is expected under CityTemp/default/NoticeExport, and it is deleted first so
            // the content read below is this call's.
            string file = Path.Combine(CityTemp, "default", "NoticeExport", "示例下载文件.txt");
            File.Delete(file);
            JObject result = JObject.Parse(Site.Get(Service + "/DownloadFile"));
            Assert.That((bool)result["success"], Is.True);
            Assert.That((string)result["subFolder"], Is.EqualTo("NoticeExport"));
            Assert.That((string)result["fileName"], Is.EqualTo("示例下载文件.txt"));
            Assert.That(File.ReadAllText(file, Encoding.UTF8), Is.EqualTo("内容"));
        }

        [Test]
        public void LogSampleWritesAnOperationAndAnErrorEntry()
        {
            long last;
            using (var db = new SQLiteConnection("Data Source=" + LogDb + ";Read Only=True"))
            using (var command = db.CreateCommand())
            {
                db.Open();
                // IFNULL turns an empty log into 0, so the later filter ID > last works on a new
                // database as well.
                command.CommandText = "SELECT IFNULL(MAX(ID), 0) FROM MAIN";
                last = Convert.ToInt64(command.ExecuteScalar());
            }
            Assert.That(Site.Get(Service + "/LogSample"), Is.EqualTo("true"));
            string rows = "";
            // Polls up to 50 times at 200 ms, about ten seconds, because the entries may land in
            // the log after the HTTP answer. rows ends with ";", so "a;b;" splits into three parts
            // and stops the loop, while "a;" splits into two and keeps polling.
            for (int i = 0; i < 50 && rows.Split(';').Length < 3; i++)
            {
                Thread.Sleep(200);
                using (var db = new SQLiteConnection("Data Source=" + LogDb + ";Read Only=True"))
                using (var command = db.CreateCommand())
                {
                    db.Open();
                    // Only entries newer than last, of this operation and module, with a 描述
                    // starting 写入 are joined in ID order. The check below expects the operation
                    // entry before the error entry.
                    command.CommandText = "SELECT IFNULL(GROUP_CONCAT(日志类型 || '|' || 描述, ';'), '') FROM (SELECT 日志类型, 描述 FROM MAIN WHERE ID > @last AND 操作名 = 'LogSample' AND 模块名 = 'CityServer.Sample' AND 描述 LIKE '写入%' ORDER BY ID)";
                    command.Parameters.AddWithValue("@last", last);
                    rows = (string)command.ExecuteScalar() + ";";
                }
            }
            Assert.That(rows, Is.EqualTo("operation|写入日志内容;error|写入错误内容;"));
        }

        private static JObject Identify(double x, double y)
        {
            // The point is sent as escaped JSON. The 1000 × 1000 map extent over a 1000-pixel-wide
            // image makes one pixel one map unit, and the tolerance of 3 is in those pixels.
            return JObject.Parse(Site.Get(Service + "/sample/identify?f=json&geometry=" + Uri.EscapeDataString("{\"x\":" + x + ",\"y\":" + y + "}")
                + "&geometryType=civGeometryPoint&sr=0&layers=visible:0,1&tolerance=3&mapExtent=0,0,1000,1000&imageDisplay=1000,800,96&returnGeometry=true"));
        }

        [Test]
        public void IdentifyGivesTheFeatureAtThePointAndRefusesAnEmptySpot()
        {
            // The sample map is put in place before the first identify call.
            GisMaps.Put("sample");
            // 1000 pixels over 1000 map units: the GIS server looks 5 units around the point.
            JObject valve = (JObject)Identify(102, 97)["results"][0];
            // The point (102, 97) hits valve V1, whose geometry comes back at x = 100. The point
            // (200, 204) hits pipe P1 as a polyline. The point (900, 100) hits nothing and gets
            // the error message 未选中设备实体.
            Assert.That((string)valve["layerName"] + ":" + (string)valve["value"], Is.EqualTo("阀门:V1"));
            Assert.That((int)valve["attributes"]["OID"], Is.EqualTo(1));
            Assert.That((double)valve["geometry"]["x"], Is.EqualTo(100));
            JObject pipe = (JObject)Identify(200, 204)["results"][0];
            Assert.That((string)pipe["layerName"] + ":" + (string)pipe["geometryType"] + ":" + (string)pipe["value"], Is.EqualTo("给水管线:civGeometryPolyline:P1"));
            Assert.That((string)Identify(900, 100)["error"]["message"], Is.EqualTo("未选中设备实体"));
        }
    }
}
