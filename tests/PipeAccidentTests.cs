/*
 * Drives the pipe accident service's REST and SOAP endpoints over HTTP and checks its answers
 * against small pipe networks opened for each test. Search builds the GET query that every
 * analysis call shares, so a test varies only the service, operation, point, failed valves and
 * extra parameters. Codes reduces a returned feature set to its sorted 编号 values so that a whole
 * group compares as one string. Soap wraps a method call in an envelope and returns its Result
 * element, and Files builds the base64 file list the upload method takes. Each map test opens its
 * network in a using block, so the map service is disposed after the assertions.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 323's pipe accident service (Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc) through its
    /// plug-in, on the GIS server stand-in's pipe network waternet (tests/GisMaps; see GPServerNetworkTests): a break on
    /// P2 is closed off by the valves V1 and V2 and cuts off meter M1, with its features and its report; a broken gas pipe on
    /// gasnet; the results sent for the pressure office; the users of devices (map sample); and the files
    /// recorded with an accident and its sheet (ConfCenter/CityInterface/Conf/CityInterface/爆管信息单模版.xls), over SOAP
    /// (PipeAccidentSOAP.svc).
    /// </summary>
    [TestFixture]
    public class PipeAccidentTests
    {
        /// <summary>
        /// Two folders above the test directory; export paths the service returns are resolved
        /// under this root after their leading slash is trimmed.
        /// </summary>
        private static readonly string Root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// failedValves is escaped because it holds Chinese layer names and a colon, but more is
        /// appended as is, so its pairs must arrive already encoded and start with an ampersand.
        /// </summary>
        private static JObject Search(string service, string operation, string point, string failedValves = "", string more = "")
        {
            return JObject.Parse(Site.Get("/Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc/" + service + "/AccidentServer/" + operation +
                "?layers=&geometryType=Point&geometry=" + point + "&valveNods=" + System.Uri.EscapeDataString(failedValves) + "&f=json&inSR=0&outSR=0&imageDisplay=100,100,96&mapExtent=0,0,100,100&tolerance=5" +
                "&isexactAcc=false&limitPolygon=&limitType=&limitSR=0" + more));
        }

        [Test]
        public void BrokenPipeIsClosedOffByTheValvesAroundIt()
        {
            using (var map = new OldMapService("waternet"))
            {
                // accidentNew returns each group as one layer-name:ids string rather than as a
                // feature set, so the expected values are compared whole.
                JObject found = Search(map.Name, "accidentNew", "150,1");
                Assert.That((bool)found["IsSuccess"], Is.True, (string)found["errorMsg"]);
                Assert.That((string)found["identify"], Is.EqualTo("给水管线:2"));
                Assert.That((string)found["valve"], Is.EqualTo("阀门:1,2"));
                Assert.That((string)found["user"], Is.EqualTo("水表:1"));
                // The cut-off lines include the broken P2 itself as well as the pipes left without
                // supply.
                Assert.That((string)found["line"], Is.EqualTo("给水管线:2,3,5"));

                // With V2 failed the water runs on past it to M2.
                JObject failed = Search(map.Name, "accidentSX", "150,1", "阀门:2", "&openValves=&closeValves=&IsOpenFlg=0&barrier=");
                // accidentSX takes the failed valves through valveNods and reports them apart in
                // unvalve, so V2 leaves the valve list and the search runs on past it.
                Assert.That((string)failed["valve"], Is.EqualTo("阀门:1"));
                Assert.That((string)failed["unvalve"], Is.EqualTo("阀门:2"));
                Assert.That((string)failed["user"], Is.EqualTo("水表:1,2"));

                // A point away from every pipe does not give an empty analysis: IsSuccess is false
                // and errorMsg carries the message checked below.
                JObject far = Search(map.Name, "accidentNew", "150,50");
                Assert.That((bool)far["IsSuccess"], Is.False);
                Assert.That((string)far["errorMsg"], Does.Contain("爆管点附近没有管段"));
            }
        }

        /// <summary>The 编号 of the features found; the attributes come as the Lawer writes them (the fields after the first in its value's text).</summary>
        private static string Codes(JToken found)
        {
            // A feature either carries 编号 directly or only an ID whose text continues as further
            // JSON fields; wrapping it in {"ID":"..."} and parsing reads those fields, so an ID of
            // 1","编号":"P2 yields P2. The codes are sorted, so the order the service returns them
            // in does not matter.
            return string.Join(",", found["features"].Select(f => f["attributes"]["编号"] != null ? (string)f["attributes"]["编号"]
                : (string)JObject.Parse("{\"ID\":\"" + (string)f["attributes"]["ID"] + "\"}")["编号"]).OrderBy(c => c));
        }

        [Test]
        public void ABrokenPipesFeaturesAreFoundAndItsReportGivesThemBack()
        {
            using (var map = new OldMapService("waternet"))
            {
                // Unlike accidentNew, accident returns each group as a feature set, read through
                // Codes, together with a guid under which the analysis is kept for its report.
                JObject found = Search(map.Name, "accident", "150,1");
                Assert.That((string)found["errorMsg"], Is.Empty);
                Assert.That(Codes(found["identify"]) + "|" + Codes(found["valve"]) + "|" + Codes(found["user"]) + "|" + Codes(found["line"]), Is.EqualTo("P2|V1,V2|M1|P2,P3,P5"));
                Assert.That((string)Search(map.Name, "accident", "150,50")["errorMsg"], Does.Contain("爆管点附近没有管段"));

                // The URL ends at Guid= so the same prefix serves both the stored analysis' guid
                // and a fresh one; the point is JSON text and is escaped whole.
                string report = "/Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc/" + map.Name + "/AccidentServer/accidentreport?Datetime=2030-01-01%2008:00&Userid=7&Point=" +
                    Uri.EscapeDataString("{\"Point\":[{\"x\":\"150\",\"y\":\"1\"}]}") + "&Additionalinformation=x&type=0&f=json&Guid=";
                // accreportresult is an array; its first entry carries Success, Userid and the
                // analysis as JSON text in Json.
                JToken reported = JObject.Parse(Site.Get(report + (string)found["guid"]))["accreportresult"][0];
                Assert.That((string)reported["Success"] + ":" + (string)reported["Userid"], Is.EqualTo("true:7"));
                Assert.That(Codes(JObject.Parse((string)reported["Json"])["valve"]), Is.EqualTo("V1,V2"));
                // A fresh guid names no stored analysis, so the report fails rather than analysing
                // again.
                Assert.That((string)JObject.Parse(Site.Get(report + Guid.NewGuid()))["accreportresult"][0]["Success"], Is.EqualTo("false"), "an accident not analysed");
            }
        }

        [Test]
        public void ABrokenPipePostedWithoutTheExactFlagIsAnalysed()
        {
            using (var map = new OldMapService("waternet"))
            {
                // The form body leaves out isexactAcc and the limit fields that Search always
                // sends.
                string body = "layers=&geometryType=Point&geometry=150,1&valveNods=&f=json&inSR=0&outSR=0&imageDisplay=100,100,96&mapExtent=0,0,100,100&tolerance=5";
                // The POST reply is parsed as XML even though the body asks for f=json, and
                // elements are matched by local name so their namespace does not matter.
                XElement found = XElement.Parse(Site.Post("/Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc/" + map.Name + "/AccidentServer/accident", body, "application/x-www-form-urlencoded"));
                XElement valve = found.Elements().Single(e => e.Name.LocalName == "valve");
                // totalRcdNum counts the features in the valve group.
                Assert.That(valve.Elements().Single(e => e.Name.LocalName == "totalRcdNum").Value, Is.EqualTo("2"), "V1 and V2, by an analysis that is not exact");
            }
        }

        [Test]
        public void ABrokenGasPipeIsClosedOffByValvesAndRegulators()
        {
            using (var map = new OldMapService("gasnet"))
            {
                // G2 breaks: V1 closes one end, the regulator R1 the other; U1 and the commercial user B1 lose gas.
                JObject found = Search(map.Name, "accidentForGas", "150,1", "", "&bIsExport=1");
                Assert.That((string)found["errorMsg"], Is.Empty);
                // For gas the closing features split into valve and station, which holds the
                // regulators, and the users lost split into offUser and offBigUser.
                Assert.That(new[] { found["identify"], found["valve"], found["station"], found["offUser"], found["offBigUser"], found["offLine"] }.Select(t => (string)t),
                    Is.EqualTo(new[] { "燃气管线:2", "阀门:1", "调压器:1", "民用户:1", "工商用户:1", "燃气管线:2,3,4" }));
                // The cut-off area comes back as a polygon, and its first ring needs at least
                // three points to enclose anything.
                Assert.That(found["area"]["rings"][0].Count(), Is.GreaterThanOrEqualTo(3));
                // Trimming the leading slash keeps Path.Combine from treating the path as rooted
                // and dropping Root.
                string sheet = System.IO.Path.Combine(Root, ((string)found["ExportXlsUrl"]).TrimStart('/'));
                NPOI.HSSF.UserModel.HSSFWorkbook book;
                using (var stream = System.IO.File.OpenRead(sheet))
                    book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                // LastRowNum is zero-based, so 8 means nine rows in the first sheet.
                Assert.That(book.GetSheetAt(0).LastRowNum, Is.EqualTo(8), "a row for each feature of the groups");

                // With R1 failed the gas runs on past it to U2.
                JObject failed = Search(map.Name, "accidentForGas", "150,1", "调压器:1", "&bIsExport=0");
                // With the regulator failed, station comes back empty, U2 joins the cut-off users,
                // and bIsExport=0 leaves ExportXlsUrl empty.
                Assert.That((string)failed["station"] + "|" + (string)failed["offUser"] + "|" + (string)failed["ExportXlsUrl"], Is.EqualTo("|民用户:1,2|"));

                // accidentForGas2 returns the groups as feature sets, the way accident does for
                // water, so Codes can read them.
                JObject features = Search(map.Name, "accidentForGas2", "150,1");
                Assert.That(Codes(features["valve"]) + "|" + Codes(features["station"]) + "|" + Codes(features["offLine"]), Is.EqualTo("V1|R1|G2,G3,G4"));
                Assert.That((string)Search(map.Name, "accidentForGas2", "150,50")["errorMsg"], Does.Contain("爆管点附近没有管段"));
            }
        }

        [Test]
        public void ResultsSentForThePressureOfficeAreReadBackByTime()
        {
            using (var map = new OldMapService("waternet"))
            {
                // Every operation of this test lives under this prefix.
                string svc = "/Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc/" + map.Name + "/AccidentServer/";
                // of reads the first direct child with the given local name and throws if there is
                // none, so a missing field fails the test.
                Func<XElement, string, string> of = (reply, name) => reply.Elements().First(e => e.Name.LocalName == name).Value;
                // A random suffix makes the name unique, so the read-back finds only this result
                // among others sent inside the same window.
                string name = "爆管" + Guid.NewGuid().ToString("N").Substring(0, 8);
                string result = "{\"resultName\":\"" + name + "\",\"acceptPerson\":\"测试甲\",\"exploseTime\":\"2030-01-01 08:00\",\"accidentList\":[{\"layerName\":\"阀门\",\"equipCode\":\"V1\",\"operType\":\"关闭\",\"sloved\":false}],\"displayFields\":[\"编号\"]}";
                // sendText is stored with the result and comes back as its TaskDesc.
                XElement sent = XElement.Parse(Site.Post(svc + "sendAccidentResult", "sendStr=" + Uri.EscapeDataString(result) + "&sendText=" + Uri.EscapeDataString("关阀停水"), "application/x-www-form-urlencoded"));
                Assert.That(of(sent, "IsSuccess"), Is.EqualTo("true"), of(sent, "Msg"));
                // A sendStr that is not JSON makes the send fail instead of storing an empty
                // result.
                Assert.That(of(XElement.Parse(Site.Get(svc + "sendAccidentResult?sendStr=notjson&sendText=")), "IsSuccess"), Is.EqualTo("false"));

                // The window runs ten minutes either side of the test's clock. It holds the result
                // just sent even though that result's exploseTime lies far outside it, so the
                // query goes by when a result was sent.
                string window = "queryAccidentResult?startTime=" + Uri.EscapeDataString(DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=";
                XElement found = XElement.Parse(Site.Get(svc + window + Uri.EscapeDataString(DateTime.Now.AddMinutes(10).ToString("yyyy-MM-dd HH:mm:ss"))));
                Assert.That(of(found, "IsSuccess"), Is.EqualTo("true"), of(found, "Msg"));
                // Single fails if the unique name turns up twice, which would mean the result was
                // stored twice.
                XElement mine = found.Descendants().Single(e => e.Name.LocalName == "resultName" && e.Value == name).Parent;
                Assert.That(of(mine, "TaskDesc") + "|" + mine.Descendants().First(e => e.Name.LocalName == "equipCode").Value, Is.EqualTo("关阀停水|V1"));
                // An end that lies before the start leaves a window that closes before the result
                // was sent.
                XElement before = XElement.Parse(Site.Get(svc + window + "2001-01-01"));
                Assert.That(before.Descendants().Any(e => e.Name.LocalName == "resultName" && e.Value == name), Is.False, "sent after the window");
                // A start time that cannot be parsed fails the query.
                Assert.That(of(XElement.Parse(Site.Get(svc + "queryAccidentResult?startTime=notatime&endTime=")), "IsSuccess"), Is.EqualTo("false"));
            }
        }

        [Test]
        public void UsersOfTheDevicesAreFoundAndTheirRecordsReadOrExported()
        {
            using (var map = new OldMapService("sample"))
            {
                // The valve V1 (OID 1) of the map sample serves the users A001 and A002 (records 1 and 2 of 用户信息).
                string svc = "/Services/Peldavia_MapGISCitySvr_PipeAccident/REST/PipeAccidentREST.svc/" + map.Name + "/AccidentServer/";
                Func<XElement, string, string> of = (reply, name) => reply.Elements().First(e => e.Name.LocalName == name).Value;
                // IDs are object ids in layer 0, and the reply joins the users' record ids with
                // commas.
                XElement ids = XElement.Parse(Site.Get(svc + "QueryUserIdsByDevIds?AuxTableName=" + Uri.EscapeDataString("用户信息") + "&LayerID=0&IDs=1"));
                Assert.That(of(ids, "IsSuccess") + ":" + of(ids, "IDs"), Is.EqualTo("true:1,2"));

                XElement users = XElement.Parse(Site.Get(svc + "QueryUserInfoByUserIds?AuxTableName=" + Uri.EscapeDataString("用户信息") + "&LayerID=0&IDs=1,2&Fields=" +
                    Uri.EscapeDataString("户号,用户名") + "&ExportFlag=0"));
                Assert.That(of(users, "IsSuccess"), Is.EqualTo("true"), of(users, "Msg"));
                // Each row of UserInfos is a list of Key/Value pairs turned into a dictionary by
                // field name; a repeated Key would throw.
                var rows = users.Elements().First(e => e.Name.LocalName == "UserInfos").Elements().Select(r => r.Elements().ToDictionary(p => of(p, "Key"), p => of(p, "Value")));
                Assert.That(rows.Select(u => u["户号"] + ":" + u["用户名"]), Is.EqualTo(new[] { "A001:张三", "A002:李四" }));

                // ExportFlag=1 writes the records to a file and returns its site-relative path in
                // ExportURL.
                XElement exported = XElement.Parse(Site.Get(svc + "QueryUserInfoByUserIds?AuxTableName=" + Uri.EscapeDataString("用户信息") + "&LayerID=0&IDs=2&Fields=" +
                    Uri.EscapeDataString("用户名") + "&ExportFlag=1"));
                Assert.That(of(exported, "IsSuccess"), Is.EqualTo("true"), of(exported, "Msg"));
                Assert.That(System.IO.File.Exists(System.IO.Path.Combine(Root, of(exported, "ExportURL").TrimStart('/'))), Is.True, of(exported, "ExportURL"));

                // An auxiliary table the service does not know is refused with the
                // ErrTableNotExist code.
                XElement refused = XElement.Parse(Site.Get(svc + "QueryUserIdsByDevIds?AuxTableName=" + Uri.EscapeDataString("维修") + "&LayerID=0&IDs=1"));
                Assert.That(of(refused, "IsSuccess") + ":" + of(refused, "Msg"), Is.EqualTo("false:ErrTableNotExist"));
            }
        }

        /// <summary>
        /// The call is document style: parameters are raw XML inside the method element in the
        /// tempuri namespace, and SOAPAction is quoted as SOAP 1.1 requires. A SOAP fault comes
        /// back with an error status, so GetResponse throws a WebException.
        /// </summary>
        private static XElement Soap(string method, string parameters)
        {
            const string ns = "http://tempuri.org/";
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + "/Services/Peldavia_MapGISCitySvr_PipeAccident/PipeAccidentSOAP.svc");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + ns + "IPipeAccidentSOAP/" + method + "\"");
            byte[] body = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + method + " xmlns=\"" + ns + "\">" +
                parameters + "</" + method + "></s:Body></s:Envelope>");
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = (HttpWebResponse)request.GetResponse())
                return XElement.Parse(Site.Read(response)).Descendants().First(e => e.Name.LocalName == method + "Result");
        }

        /// <summary>
        /// Each FileEntry sits in the data-contract namespace of the service's types, with its data
        /// as base64 of UTF-8 text. The name is inserted without escaping, so it must be valid XML
        /// text.
        /// </summary>
        private static string Files(string name, string data)
        {
            return "<files xmlns:a=\"http://schemas.datacontract.org/2004/07/Peldavia.MapGISCitySvr.PipeAccident\"><a:FileEntry><a:FileData>" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(data)) + "</a:FileData><a:FileName>" + name + "</a:FileName><a:IsDeleted>false</a:IsDeleted></a:FileEntry></files>";
        }

        [Test]
        public void FilesRecordedWithAnAccidentAreKeptListedReadAndDropped()
        {
            // A random hex suffix keeps each run's files in their own accident folder.
            string guid = "acc323" + Guid.NewGuid().ToString("N");
            // The finally block drops the files even when an assertion fails, so a failed run
            // leaves nothing behind.
            try
            {
                Assert.That(Soap("UploadRecordFiles", "<guid>" + guid + "</guid>" + Files("scene.txt", "阀门已关")).Value, Is.EqualTo("上传成功"));
                Assert.That(Soap("DownloadRecordFiles", "<guid>" + guid + "</guid>").Elements().Select(e => e.Value), Is.EqualTo(new[] { "scene.txt" }));
                Assert.That(Encoding.UTF8.GetString(Convert.FromBase64String(Soap("DownloadRecordFile", "<guid>" + guid + "</guid><name>scene.txt</name>").Value)), Is.EqualTo("阀门已关"));
                // A name that climbs out of the accident's folder is refused instead of being
                // written.
                Assert.That(Soap("UploadRecordFiles", "<guid>" + guid + "</guid>" + Files("../../escape.txt", "x")).Value, Is.Not.EqualTo("上传成功"), "a name outside the accident's folder");
            }
            finally
            {
                Soap("DropRecordFiles", "<guid>" + guid + "</guid>");
            }
            // After the drop the file list is empty.
            Assert.That(Soap("DownloadRecordFiles", "<guid>" + guid + "</guid>").Elements(), Is.Empty);
        }

        [Test]
        public void AccidentSheetIsFilledFromItsTemplate()
        {
            // Sixteen values 值0 to 值15 joined by | fill the template's sixteen places in order.
            string info = string.Join("|", Enumerable.Range(0, 16).Select(n => "值" + n));
            byte[] sheet = Convert.FromBase64String(Soap("DownloadRecordExcel", "<info>" + info + "</info>").Value);
            NPOI.HSSF.UserModel.HSSFWorkbook book;
            using (var stream = new System.IO.MemoryStream(sheet))
                book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
            var cells = book.GetSheet("Sheet1");
            // Rows and cells are zero-based, so row 2 cell 2 is the third row and third column; it
            // holds the first value, 值11 is the twelfth and 值15 the last.
            Assert.That(cells.GetRow(2).GetCell(2).StringCellValue + "|" + cells.GetRow(5).GetCell(6).StringCellValue + "|" + cells.GetRow(9).GetCell(2).StringCellValue,
                Is.EqualTo("值0|值11|值15"));
            // With fewer than sixteen values no sheet is made and the result is empty.
            Assert.That(Soap("DownloadRecordExcel", "<info>值0|值1</info>").Value, Is.Empty, "fewer than its 16 values");
        }
    }
}
