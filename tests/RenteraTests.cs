/*
 * Checks the handset service, whose replies are JSON: one test seeds a handset and two track
 * points with WorkflowData.Execute, then reads the handset list and its track; the other sends map
 * requests on to the map service and checks that an unknown map fails.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 056_CityServerMaintenanceRENTERA at rest/services/maintenance/rentera.svc: the walkie-talkies' list with their last
    /// place and online state, and a handset's track (the duijiangjiDB connection).
    /// </summary>
    [TestFixture]
    public class RenteraTests
    {
        /// <summary>
        /// Service root, ending in a slash, that operation names are appended to.
        /// </summary>
        private const string Service = "/rest/services/maintenance/rentera.svc/";

        [Test]
        public void HandsetsAreListedWithTheirLastPlaceAndTrack()
        {
            // A random number keeps the handset code unique, so the Single lookup finds only this
            // test's row.
            string no = "DJJ" + new Random().Next();
            Execute("insert into 对讲机台账表 (equipNo) values (@p0)", no);
            // The older point, two hours back; it falls outside the track window below and is not
            // the last place.
            Execute("insert into 对讲机轨迹记录表 (equipNo, gps, xy, speed, jd, gd, time) values (@p0, N'30.5,114.3', N'500,800', 3, 1, 2, @p1)", no, DateTime.Now.AddHours(-2));
            // The newer point, one minute back; the list reports this as the handset's last place.
            Execute("insert into 对讲机轨迹记录表 (equipNo, gps, xy, speed, jd, gd, time) values (@p0, N'30.6,114.4', N'510,810', 4, 1, 2, @p1)", no, DateTime.Now.AddMinutes(-1));
            // Single throws unless exactly one listed handset carries this code.
            JToken handset = JObject.Parse(Site.Get(Service + "GetDuiJiangJiList"))["data"].Single(d => (string)d["code"] == no);
            // 30.6 and 510 are the first parts of the newer point's gps and xy, so the last place
            // is taken from the most recent row.
            Assert.That(new[] { (double)handset["lat"], (double)handset["x"] }, Is.EqualTo(new[] { 30.6, 510 }));
            // The last point is a minute old and the handset reports online.
            Assert.That((int)handset["online"], Is.EqualTo(1));

            // The window runs from one hour ago to one hour ahead, so it holds only the newer
            // point.
            string range = "&startTime=" + Uri.EscapeDataString(DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=" + Uri.EscapeDataString(DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
            JArray track = (JArray)JObject.Parse(Site.Get(Service + "GetDuiJiangjiPatrol?equipNo=" + no + range))["data"];
            Assert.That(track.Select(t => (double)t["lng"]), Is.EqualTo(new[] { 114.4 }));
            // Empty start and end times return both points.
            Assert.That(JObject.Parse(Site.Get(Service + "GetDuiJiangjiPatrol?equipNo=" + no + "&startTime=&endTime="))["data"].Count(), Is.EqualTo(2));
            // Refused: no handset named.
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetDuiJiangjiPatrol?equipNo=&startTime=&endTime="))["errMsg"], Is.Not.Empty);
        }

        [Test]
        public void TheMapRequestsGoToTheMapService()
        {
            // The map root's layer list, passed through from the map service.
            JObject map = JObject.Parse(Site.Get(Service + "pipenet?callback=&client=&token=&f=json&annotation="));
            Assert.That(map["layers"].Select(l => (string)l["name"]), Does.Contain("给水管线"));
            // Refused: a map service that is not there.
            using (var refused = Site.Send("GET", Service + "nosuchmap?callback=&client=&token=&f=json&annotation="))
                Assert.That((int)refused.StatusCode, Is.EqualTo(500));
        }
    }
}
