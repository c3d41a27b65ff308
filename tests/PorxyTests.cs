/*
 * Tests a proxy operation by pointing it at an HttpListener the fixture owns. That listener echoes
 * each request's raw path and query back as the body, so a reply equal to that path proves the
 * address was forwarded whole. OneTimeSetUp binds the listener and starts the serving thread
 * before any test runs, and OneTimeTearDown closes it, which ends that thread. The tests cover an
 * address in the GET query, an address in a POST body, and failures answered with 202 and no body.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>068_CityServerPorxy at rest/services/porxy.svc, pointed at a listener of the test's own.</summary>
    [TestFixture]
    public class PorxyTests
    {
        private const string Service = "/rest/services/porxy.svc";
        private HttpListener listener;
        private string upstream;

        [OneTimeSetUp]
        public void StartUpstream()
        {
            // HttpListener cannot pick a free port by itself, so a TcpListener on port 0 takes one
            // from the system and gives it back for the HttpListener to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            upstream = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(upstream + "/");
            listener.Start();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        [OneTimeTearDown]
        public void StopUpstream()
        {
            // Closing makes the pending GetContext throw, and that is how Serve returns.
            listener.Close();
        }

        // Answers each request with the path and query it was asked for; "/missing..." is not found.
        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                try
                {
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.RawUrl);
                    // RawUrl holds the path and query as sent, so a request for /data?a=1&b=2 is
                    // answered with exactly that text.
                    context.Response.StatusCode = context.Request.RawUrl.StartsWith("/missing") ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The caller went away before it was answered: an exception on this thread would end the test process.
                }
            }
        }

        [Test]
        public void GetHandsBackWhatTheAddressWithItsOwnQueryAnswers()
        {
            // The address is escaped so that its own &b=2 stays inside the url parameter and does
            // not become a parameter of the proxy call.
            using (var response = Site.Send("GET", Service + "/CommonProxy?url=" + Uri.EscapeDataString(upstream + "/data?a=1&b=2")))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                Assert.That(response.ContentType, Does.StartWith("application/json"));
                Assert.That(Site.Read(response), Is.EqualTo("/data?a=1&b=2"));
            }
        }

        [Test]
        public void PostHandsBackWhatTheAddressInTheBodyAnswers()
        {
            Assert.That(Site.Post(Service + "/CommonProxy", upstream + "/posted?x=9", "text/plain"), Is.EqualTo("/posted?x=9"));
        }

        [Test]
        public void AFailedRequestGivesAnEmptyReplyAndTheServiceGoesOn()
        {
            using (var response = Site.Send("GET", Service + "/CommonProxy?url=" + Uri.EscapeDataString(upstream + "/missing")))
            {
                // An upstream 404 and a body that is no address both end in 202 with an empty
                // body. The last call shows the service still forwards after both failures.
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.Accepted));
                Assert.That(Site.Read(response), Is.Empty);
            }
            using (var response = Site.Send("POST", Service + "/CommonProxy", "not an address", "text/plain"))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.Accepted));
                Assert.That(Site.Read(response), Is.Empty);
            }
            Assert.That(Site.Post(Service + "/CommonProxy", upstream + "/again", "text/plain"), Is.EqualTo("/again"));
        }
    }
}
