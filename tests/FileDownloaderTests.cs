/*
 * Tests the file downloader service by serving files from an HttpListener the fixture starts on a
 * free loopback port, then asking the service, through the site, to save them under a temporary
 * folder. StartSource must run before any test: it sets source, the listener's base URL, and
 * folder, a fresh temp path whose subfolders the tests name as targets. StopSource closes the
 * listener and deletes the folder if it exists. The listener answers paths under /files/ with text
 * built from the path and anything else with 404, so tests can check both the saved content and
 * how a failed download is reported.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 023_CityServerFileDownloader at rest/services/filedownloader.svc: files fetched from a
    /// listener of the test's own into a local folder.
    /// </summary>
    [TestFixture]
    public class FileDownloaderTests
    {
        private const string Service = "/rest/services/filedownloader.svc";
        private HttpListener listener;
        private string source;
        private string folder;

        [OneTimeSetUp]
        public void StartSource()
        {
            // A listener bound to port 0 is given a free port by the system; it is stopped at once
            // so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            source = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(source);
            listener.Start();
            // Requests are served one at a time on a pool thread; a throw from GetContext, as when
            // StopSource closes the listener, ends the loop.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    string path = context.Request.Url.AbsolutePath;
                    if (path.StartsWith("/files/"))
                    {
                        // The body echoes the path, e.g. /files/report.txt gives "content of
                        // /files/report.txt", so a test can tell which URL a saved file came from.
                        byte[] body = Encoding.UTF8.GetBytes("content of " + path);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing the response sends it; a 404 goes out with an empty body.
                    context.Response.Close();
                }
            });
            // A new GUID per run gives each run its own folder, so files left by another run are
            // not read back.
            folder = Path.Combine(Path.GetTempPath(), "filedownloader-" + Guid.NewGuid().ToString("N"));
        }

        [OneTimeTearDown]
        public void StopSource()
        {
            listener.Close();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static JObject Download(string url, string directory, string fileName)
        {
            // Each argument is escaped so a full URL or a path with separators reaches the service
            // as one query value.
            return JObject.Parse(Site.Get(Service + "/DownloadToLocalDirectory?fileWebUrl=" + Uri.EscapeDataString(url)
                + "&fileLocalDirectory=" + Uri.EscapeDataString(directory) + "&fileName=" + Uri.EscapeDataString(fileName)));
        }

        [Test]
        public void TheFileIsSavedInTheFolderUnderTheGivenName()
        {
            string directory = Path.Combine(folder, "named");
            JObject status = Download(source + "files/report.txt", directory, "saved.txt");
            string saved = Path.Combine(directory, "saved.txt");
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
            // On success the service puts the saved file's full path in errMsg, not an error text.
            Assert.That((string)status["errMsg"], Is.EqualTo(saved));
            Assert.That(File.ReadAllText(saved), Is.EqualTo("content of /files/report.txt"));
        }

        [Test]
        public void ANameGivenWithAFolderIsSavedByItsFileNameInTheFolder()
        {
            string directory = Path.Combine(folder, "foldered");
            // The name carries a reports folder, yet the file is expected directly in directory
            // under saved.txt alone.
            JObject status = Download(source + "files/report.txt", directory, Path.Combine("reports", "saved.txt"));
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
            Assert.That(File.ReadAllText(Path.Combine(directory, "saved.txt")), Is.EqualTo("content of /files/report.txt"));
        }

        [Test]
        public void WithoutANameTheFileKeepsTheNameInItsUrl()
        {
            string directory = Path.Combine(folder, "unnamed");
            JObject status = Download(source + "files/plan.dwg", directory, "");
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
            Assert.That(File.ReadAllText(Path.Combine(directory, "plan.dwg")), Is.EqualTo("content of /files/plan.dwg"));
        }

        [Test]
        public void AnEmptyUrlOrFolderIsRefused()
        {
            // One call has an empty URL, the other a folder of only a space; both must get 1000.
            foreach (JObject status in new[] { Download("", folder, "a.txt"), Download(source + "files/a.txt", " ", "a.txt") })
            {
                Assert.That((string)status["statusCode"], Is.EqualTo("1000"));
                Assert.That((string)status["errMsg"], Is.EqualTo("参数不能为空"));
            }
        }

        [Test]
        public void AFileTheSourceLacksIsReportedAsAFailedDownload()
        {
            // The missing path lies outside /files/, so the listener answers 404, and the service
            // must leave no file behind.
            JObject status = Download(source + "missing/a.txt", Path.Combine(folder, "missing"), "a.txt");
            Assert.That((string)status["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)status["errMsg"], Does.StartWith("文件下载失败：").And.Contain("404"));
            Assert.That(File.Exists(Path.Combine(folder, "missing", "a.txt")), Is.False);
        }
    }
}
