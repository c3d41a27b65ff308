/*
 * Takes a free loopback port by binding a listener to port 0 and releasing it, starts the bridge
 * server's single instance there, polls until it reports itself live, then stops it in a finally
 * and polls until it is no longer live.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CityServer.Bridge;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 008_CityServerBridge: the Thrift bridge server (no caller in the tree starts it), started on a free
    /// port of 127.0.0.1, live while it answers Echo, and stopped.
    /// </summary>
    [TestFixture]
    public class BridgeTests
    {
        /// <summary>
        /// Polls the condition every 100 ms for up to ten seconds, answering true as soon as it
        /// holds and false once the time runs out.
        /// </summary>
        private static bool Becomes(Func<bool> state)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 10000)
            {
                if (state()) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        [Test]
        public void BridgeServerIsLiveFromStartToStop()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BridgeServer bridge = BridgeServer.Instance;
            Assert.That(bridge.IsLive, Is.False, "live before it started");
            bridge.Start(port);
            try
            {
                Assert.That(Becomes(() => bridge.IsLive), Is.True, "not live after Start");
            }
            finally
            {
                bridge.Stop();
            }
            Assert.That(Becomes(() => !bridge.IsLive), Is.True, "still live after Stop");
        }
    }
}
