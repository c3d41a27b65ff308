/*
 * Exercises an office-template web service over HTTP through the Site helper. It covers listing
 * templates, describing the JSON a template takes, and filling that JSON into WordprocessingML
 * 2003 XML. The filled document is then returned as a download, as HTML, from a cache or written
 * into a folder. Posting tests send a form body built by Data, whose single data field carries the
 * JSON. Replies are checked as text or parsed for their w:t text runs. Two tests create files on
 * disk and delete them afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 320's Office template service at Services/Peldavia_MapGISCitySvr_OfficeTemplate/REST/OfficeTemplateREST.svc,
    /// with 280's document maker, on the template ConfCenter/CityInterface/Conf/Peldavia_MapGISCitySvr_OfficeTemplate/RepairOrder.xml.
    /// </summary>
    [TestFixture]
    public class OfficeTemplateTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_OfficeTemplate/REST/OfficeTemplateREST.svc";
        private const string Form = "application/x-www-form-urlencoded";
        /// <summary>
        /// Namespace of the w:t, w:body, w:sectPr and w:binData elements the tests read from
        /// returned documents.
        /// </summary>
        private static readonly XNamespace W = "http://schemas.microsoft.com/office/word/2003/wordml";

        private static string Data(string json)
        {
            // EscapeDataString also escapes '+', '&' and '=', so the whole JSON stays one form
            // field; for example "+86" is sent as "%2B86" rather than being decoded as a space.
            return "data=" + Uri.EscapeDataString(json);
        }

        /// <summary>
        /// Properties may nest, as 地点 holds 街道 and 门牌, and each table is an array of row objects;
        /// 材料 has two rows so that per-row repetition shows.
        /// </summary>
        private const string Order = "{\"properties\":{\"编号\":\"WX-001\",\"地点\":{\"街道\":\"人民路\",\"门牌\":\"12号\"}},"
            + "\"tables\":{\"材料\":[{\"名称\":\"阀门\",\"数量\":\"2\"},{\"名称\":\"管件\",\"数量\":\"5\"}]}}";

        [Test]
        public void ListNamesTheTemplates()
        {
            Assert.That(Site.Get(Service + "/List"), Does.Contain("<string>RepairOrder</string>"));
        }

        [Test]
        public void DetailGivesTheJsonThatATemplateTakes()
        {
            string json = Site.Get(Service + "/Detail?Template=RepairOrder");
            Assert.That(json, Does.Contain("\"document\":{\"title\":\"维修单\""));
            // Every leaf is null, so the reply gives the key shape the template takes, including
            // the nested 地点 object.
            Assert.That(json, Does.Contain("\"properties\":{\"编号\":null,\"地点\":{\"街道\":null,\"门牌\":null}}"));
            // A table is described by a one-element array holding one row with null cells.
            Assert.That(json, Does.Contain("\"tables\":{\"材料\":[{\"名称\":null,\"数量\":null}]}"));
        }

        [Test]
        public void DownloadFillsPropertiesAndRepeatsTheTableRowPerItem()
        {
            using (var response = Site.Send("POST", Service + "/Download/repair?Template=RepairOrder", Data(Order), Form))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                Assert.That(response.ContentType, Is.EqualTo("application/msword"));
                var doc = XDocument.Parse(Site.Read(response));
                // Joining the runs with "/" makes both their order and their count visible in a
                // single string compare.
                var texts = string.Join("/", doc.Descendants(W + "t").Select(t => t.Value));
                // The template's header row appears once, followed by one row per 材料 item: 阀门/2,
                // then 管件/5. The nested 地点 values are joined with a space.
                Assert.That(texts, Is.EqualTo("工单号：WX-001/地点：人民路 12号/材料/数量/阀门/2/管件/5"));
            }
        }

        [Test]
        public void DownloadWordCopy2MultCopiesTheTemplateOncePerObject()
        {
            // The body is a JSON array, with one object per copy of the template.
            string body = Data("[{\"properties\":{\"编号\":\"A-1\"}},{\"properties\":{\"编号\":\"A-2\"}}]");
            string doc = Site.Post(Service + "/DownloadWordCopy2Mult/two?Template=RepairOrder", body, Form);
            Assert.That(doc, Does.Contain("工单号：A-1"));
            Assert.That(doc, Does.Contain("工单号：A-2"));
        }

        [Test]
        public void DownloadWordCopy2MultPutsTheCopiesInOneBodyWithTheirValuesAsGiven()
        {
            // The '+' and ';' in the first value must come back unchanged.
            string body = Data("[{\"properties\":{\"编号\":\"+86;A-1\"}},{\"properties\":{\"编号\":\"A-2\"}}]");
            var doc = XDocument.Parse(Site.Post(Service + "/DownloadWordCopy2Mult/two?Template=RepairOrder", body, Form));
            var main = doc.Root.Elements(W + "body").Single();
            // Exactly one w:sectPr directly under the single w:body shows that the copies share
            // one body.
            Assert.That(main.Elements(W + "sectPr").Count(), Is.EqualTo(1));
            // Copies appear in array order: A-1 first, then A-2.
            Assert.That(main.Descendants(W + "t").Select(t => t.Value).Where(t => t.StartsWith("工单号")), Is.EqualTo(new[] { "工单号：+86;A-1", "工单号：A-2" }));
        }

        [Test]
        public void DownloadHtmlShowsTheFilledDocumentAsHtml()
        {
            using (var response = Site.Send("POST", Service + "/DownloadHtml/repair?Template=RepairOrder", Data(Order), Form))
            {
                Assert.That(response.ContentType, Does.StartWith("text/html"));
                string html = Site.Read(response);
                Assert.That(html, Does.Contain("<table"));
                Assert.That(html, Does.Contain("工单号：WX-001"));
            }
        }

        [Test]
        public void CacheKeepsTheDocumentForDownloadCache()
        {
            // The reply body itself is used as the cache key.
            string key = Site.Post(Service + "/Cache?Template=RepairOrder", Data(Order), Form);
            using (var response = Site.Send("GET", Service + "/DownloadCache/kept?CacheKey=" + key))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                // The download name comes from the path segment "kept" with ".doc" added.
                Assert.That(response.Headers["Content-Disposition"], Is.EqualTo("attachment; filename=kept.doc"));
                Assert.That(Site.Read(response), Does.Contain("工单号：WX-001"));
            }
            // A key that was never returned by Cache gives 404.
            using (var response = Site.Send("GET", Service + "/DownloadCache/kept?CacheKey=unknown"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void Export2AppointPathWritesTheDocumentIntoTheFolder()
        {
            // A fresh folder name per run, so the test never finds an earlier file.
            string dir = Path.Combine(Path.GetTempPath(), "officetemplate-" + Guid.NewGuid().ToString("N"));
            string answer = Site.Post(Service + "/Export2AppointPath/exported?Template=RepairOrder&targetDir=" + Uri.EscapeDataString(dir), Data(Order), Form);
            string file = Path.Combine(dir, "exported.doc");
            // The reply must name the written file's full path.
            Assert.That(answer, Does.Contain(file));
            Assert.That(File.ReadAllText(file), Does.Contain("工单号：WX-001"));
            Directory.Delete(dir, true);
        }

        [Test]
        public void APicturePathIsReadOnlyInsideTheProgramsFolder()
        {
            // The template folder, two levels above the test output directory; a throwaway
            // template is written there.
            string dir = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "CityInterface", "Conf", "Peldavia_MapGISCitySvr_OfficeTemplate"));
            string name = "Picture" + Guid.NewGuid().ToString("N"), inside = Path.Combine(dir, name + ".png"), outside = Path.Combine(Path.GetTempPath(), name + ".png");
            // One picture whose o:title {照片} matches the key used under "pictures" in the request.
            File.WriteAllText(Path.Combine(dir, name + ".xml"), "<w:wordDocument xmlns:w=\"" + W + "\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:o=\"urn:schemas-microsoft-com:office:office\"><w:body><w:p><w:r><w:pict>"
                + "<w:binData w:name=\"a.png\"/><v:shape style=\"width:20pt;height:20pt\"><v:imagedata src=\"a.png\" o:title=\"{照片}\"/></v:shape></w:pict></w:r></w:p></w:body></w:wordDocument>");
            // The same bytes go to both files, so only their location differs.
            foreach (string file in new[] { inside, outside })
                File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            // Posts a picture path as binData and returns the single w:binData value of the filled
            // document.
            Func<string, string> embedded = picture => XDocument.Parse(Site.Post(Service + "/Download/picture?Template=" + name,
                Data("{\"properties\":{},\"tables\":{},\"pictures\":{\"照片\":{\"maintainAspectRatio\":false,\"binData\":\"" + picture + "\"}}}"), Form)).Descendants(W + "binData").Single().Value;
            try
            {
                // For a file inside the folder, the value is the base64 of its bytes.
                Assert.That(embedded(inside), Does.StartWith("iVBOR"));
                // For a file outside the folder, the path text is kept as given and the file is
                // not read.
                Assert.That(embedded(outside), Is.EqualTo(outside));
            }
            finally
            {
                // Runs even when an assertion fails, removing both pictures and the throwaway
                // template.
                foreach (string file in new[] { inside, outside, Path.Combine(dir, name + ".xml") })
                    File.Delete(file);
            }
        }

        [Test]
        public void ATemplateOutsideTheTemplateFolderIsRefused()
        {
            // The "../" segments are escaped into the query, so the service, not the client,
            // resolves them.
            using (var response = Site.Send("GET", Service + "/Detail?Template=" + Uri.EscapeDataString("../../app")))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                // The refusal surfaces as a 500 whose body carries this message.
                Assert.That(Site.Read(response), Does.Contain("Template not found."));
            }
        }
    }
}
