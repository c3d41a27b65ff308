/*
 * Runs a small HTTP listener on a free loopback port that answers every request with "answer for "
 * plus its path and query, and records each request it gets. The tests call the proxy service
 * through Site and compare what the proxy relays, and what the listener saw, with what was asked
 * for. The received queue is shared between the listener's background loop and the tests. Last
 * drains that queue, so a test drains it before its call and again after, to get only its own
 * request.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>069_CityServerProxy at rest/services/proxy.svc, pointed at a listener of the test's own.</summary>
    [TestFixture]
    public class ProxyTests
    {
        private const string Service = "/rest/services/proxy.svc";
        private HttpListener listener;
        private string target;
        /// <summary>
        /// Filled by the listener loop on a pool thread and read by the tests, hence a concurrent
        /// queue; requests pile up across tests until Last drains them.
        /// </summary>
        private readonly ConcurrentQueue<HttpListenerRequest> received = new ConcurrentQueue<HttpListenerRequest>();

        [OneTimeSetUp]
        public void StartTarget()
        {
            // Binding port 0 lets the OS pick a free port; the probe is stopped at once so
            // HttpListener can take the same port under its own prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            target = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(target);
            listener.Start();
            // The serving loop runs on its own task so OneTimeSetUp can return; it handles one
            // request at a time.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // When GetContext throws, the loop returns and the task ends quietly.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    received.Enqueue(context.Request);
                    // The body echoes the path and query, so a test can tell from the answer alone
                    // which URL the proxy fetched.
                    byte[] body = Encoding.UTF8.GetBytes("answer for " + context.Request.Url.PathAndQuery);
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        [OneTimeTearDown]
        public void StopTarget()
        {
            // Closing ends IsListening and makes the pending GetContext throw, which stops the
            // serving loop.
            listener.Close();
        }

        private static string Base64(string url)
        {
            // Base64 output can hold '+', '/' and '=', which a query string would alter, so the
            // text is escaped after encoding.
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(url)));
        }

        /// <summary>
        /// Returns the newest queued request and empties the queue, or null when nothing has
        /// arrived since the last drain.
        /// </summary>
        private HttpListenerRequest Last()
        {
            HttpListenerRequest request = null;
            while (received.TryDequeue(out HttpListenerRequest r))
                request = r;
            return request;
        }

        [Test]
        public void CommonProxyAnswersWhatTheBase64UrlAnswers()
        {
            // A length not divisible by 3 gives base64 padding ('='), which must reach the code whole.
            string path = target.Length % 3 == 2 ? "a/b?n=12" : "a/b?n=1";
            // The target is 17 characters plus the port digits plus '/', so a five-digit port
            // gives 23; 23 % 3 is 2, the 8-character path makes 31 bytes, and the encoding ends in
            // "=="; neither branch can give a multiple of 3.
            using (var response = Site.Send("GET", Service + "/CommonProxy?base64url=" + Base64(target + path)))
            {
                Assert.That(response.ContentType, Does.StartWith("text/plain"));
                Assert.That(Site.Read(response), Is.EqualTo("answer for /" + path));
            }
        }

        [Test]
        public void GoogleMapProxyFetchesThePostedUrlAsABrowser()
        {
            // Drops requests left by earlier tests, so the Last after the call sees only this
            // test's fetch.
            Last();
            // Unlike CommonProxy's base64url query, this operation takes the plain URL as a
            // text/plain body.
            using (var response = Site.Send("POST", Service + "/GoogleMapPorxy", target + "tile/3", "text/plain"))
            {
                Assert.That(Site.Read(response), Is.EqualTo("answer for /tile/3"));
            }
            HttpListenerRequest request = Last();
            // The listener saw a browser-style User-Agent and a cookie that the proxy adds itself;
            // only their start and a fragment are checked.
            Assert.That(request.UserAgent, Does.StartWith("Mozilla/5.0"));
            Assert.That(request.Headers["Cookie"], Does.Contain("PREF=ID="));
        }

        [Test]
        public void WeatherProxyFetchesTheUrlWithTheAreaCookie()
        {
            Last();
            Assert.That(Site.Get(Service + "/WebXMLWeatherSerProxy?base64url=" + Base64(target + "weather")), Is.EqualTo("answer for /weather"));
            // The cookie fragment is checked verbatim, area values included.
            Assert.That(Last().Headers["Cookie"], Does.Contain("WebXmlAreaCookies=WeatherProvince=31117&WeatherCity=1582"));
        }

        [Test]
        public void UrlThatIsNotBase64IsRefused()
        {
            using (var response = Site.Send("GET", Service + "/CommonProxy?base64url=" + Uri.EscapeDataString("not base64!")))
            {
                // A malformed base64url gets status 500 and an error text mentioning Base-64,
                // instead of a fetch.
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("Base-64"));
            }
        }

        [Test]
        public void UrlThatCannotBeFetchedAnswersEmptyAndTheProxyGoesOn()
        {
            // Same free-port trick as StartTarget, but the port is released and nothing binds it,
            // so a fetch from deadUrl cannot connect.
            var dead = new TcpListener(IPAddress.Loopback, 0);
            dead.Start();
            string deadUrl = "http://127.0.0.1:" + ((IPEndPoint)dead.LocalEndpoint).Port + "/";
            dead.Stop();
            // A failed fetch answers an empty body rather than an error; here CommonProxy also
            // takes the plain URL as a POST body.
            Assert.That(Site.Post(Service + "/CommonProxy", deadUrl, "text/plain"), Is.Empty);
            Assert.That(Site.Post(Service + "/GoogleMapPorxy", deadUrl, "text/plain"), Is.Empty);
            // Each fetch gives its connection back: more calls than one host's connection limit.
            for (int i = 0; i < 4; i++)
                Assert.That(Site.Post(Service + "/WebXMLWeatherSerProxy", target + "n" + i, "text/plain"), Is.EqualTo("answer for /n" + i));
        }
    }
}
