/*
 * Drives the configuration center REST service against files written under ConfCenter\default: a
 * solution's widget JSON, a client's widget XML, a client's flexcss, refusal of SQL-like
 * parameters, and the authorization switch in OMS\OMSConfig.txt. Every test that writes a file
 * deletes it in finally, so later tests meet the service as before. Random GUID names keep test
 * files from matching existing ones.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>013_CityServerConfigCenter at rest/services/configcenter.svc, on the files of ConfCenter.</summary>
    [TestFixture]
    public class ConfigCenterTests
    {
        private const string Service = "/rest/services/configcenter.svc";

        /// <summary>ConfCenter\default, the solution that ConfCenter\app.xml names.</summary>
        private static readonly string Solution = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default"));

        private static string WriteFile(string relativePath, string text)
        {
            // relativePath resolves under the solution folder; missing folders are created, an
            // existing file is overwritten, and the full path is returned for cleanup.
            string file = Path.Combine(Solution, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        [Test]
        public void ConfigJsonAnswersTheSolutionsWidgetConfig()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name needs no escaping in
            // the URL.
            string name = "test-" + Guid.NewGuid().ToString("N");
            string file = WriteFile(Path.Combine("widgetconfigs", name + ".json"), "{\"zoom\":7,\"layers\":[\"pipe\"]}");
            try
            {
                // The request names the file without ".json", so the service must add the
                // extension to find it.
                JObject config = JObject.Parse(Site.Get(Service + "/ConfigJSON/" + name));
                Assert.That((int)config["zoom"], Is.EqualTo(7));
                Assert.That((string)config["layers"][0], Is.EqualTo("pipe"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void ConfigJsonOfAMissingFileAnswersAJsonFault()
        {
            // Even a missing file is parsed as JSON here, so the fault must arrive as a JSON body
            // with error.message.
            JObject fault = JObject.Parse(Site.Get(Service + "/ConfigJSON/none-" + Guid.NewGuid().ToString("N")));
            Assert.That((string)fault["error"]["message"], Does.StartWith("获取配置文件信息失败：不存在文件："));
        }

        [Test]
        public void ConfigXmlAnswersTheClientsWidgetXmlOrThePlaceholder()
        {
            string name = "test-" + Guid.NewGuid().ToString("N") + ".xml";
            // A client's widget files sit under the client's folder name, here webgis, inside the
            // solution.
            string file = WriteFile(Path.Combine("webgis", "widgetconfigs", name), "<configuration><widget label=\"管线查询\" /></configuration>");
            try
            {
                Assert.That(Site.Get(Service + "/webgis/ConfigXml/" + name), Does.Contain("<widget label=\"管线查询\" />"));
                // The "none-" prefix names a file that does not exist; the answer carries
                // placeholder text instead of the file.
                Assert.That(Site.Get(Service + "/webgis/ConfigXml/none-" + name), Does.Contain("404 config file not fond"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void FlexCssAnswersTheFirstLineOfTheClientsFlexcss()
        {
            // No flexcss is written here, so the webgis client's existing file must start with
            // default.css; an unknown client answers an empty string.
            Assert.That((string)JObject.Parse(Site.Get(Service + "/webgis/FlexCss"))["stylecss"], Is.EqualTo("default.css"));
            Assert.That((string)JObject.Parse(Site.Get(Service + "/nosuchclient/FlexCss"))["stylecss"], Is.EqualTo(""));
        }

        [Test]
        public void ParametersWithSqlOrScriptAreRefused()
        {
            // The quotes are escaped so the request reaches the service, whose parameter check
            // answers 500.
            using (var response = Site.Send("GET", Service + "/ConfigJSON/" + Uri.EscapeDataString("a' or '1'='1")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("参数中存在非法字符"));
            }
        }

        [Test]
        public void WithAuthorizationSwitchedOnACallWithoutRefererOrCookieIsRefused()
        {
            // Turning auIDCheck on makes the service check every call until this file is deleted.
            string file = WriteFile(Path.Combine("OMS", "OMSConfig.txt"), "{\"auIDCheck\":true,\"time\":\"30\"}");
            try
            {
                // No Referer and no cookie fails the first check with error-1.
                using (var response = Site.Send("GET", Service + "/webgis/FlexCss"))
                {
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
                    Assert.That(Site.Read(response), Does.Contain("error-1：非法访问！"));
                }
                var request = (HttpWebRequest)WebRequest.Create(Site.Root + Service + "/webgis/FlexCss");
                // A Referer passes the first check, but with no cookie the call still fails, now
                // with error-3.
                request.Referer = "http://127.0.0.1/webgis";
                using (var response = Send(request))
                {
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
                    Assert.That(Site.Read(response), Does.Contain("error-3：权限不足，无法访问！"));
                }
            }
            finally
            {
                File.Delete(file);
            }
            // Once the file is gone, the same call succeeds again, so the switch follows the file.
            Assert.That((string)JObject.Parse(Site.Get(Service + "/webgis/FlexCss"))["stylecss"], Is.EqualTo("default.css"));
        }

        /// <summary>
        /// GetResponse throws on error statuses; returning ex.Response lets the test read a 500
        /// body, while failures with no response still throw.
        /// </summary>
        private static HttpWebResponse Send(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }
    }
}
