/*
 * Checks that the patrol standard REST service is reachable: its HelloWorld call returns result
 * code 200 with its greeting text, and an operation the service does not define returns HTTP 404.
 */
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>144's CitySvr_Patrol_Standard.Common service (CitySvr_Patrol_Standard.Common/PatrolStandardRest.svc): its reachability check.</summary>
    [TestFixture]
    public class PatrolStandardTests
    {
        [Test]
        public void ServiceAnswersItsGreeting()
        {
            XElement hello = XElement.Parse(Site.Get("/CitySvr_Patrol_Standard.Common/PatrolStandardRest.svc/HelloWorld"));
            // Both values are compared as one array, so a failure shows the code and the greeting
            // side by side.
            Assert.That(new[] { V(hello, "ResultCode"), V(hello, "string") }, Is.EqualTo(new[] { "200", "thks,Hello World!" }));
            // A path the service does not define must come back as NotFound rather than as a
            // greeting or a server error.
            Assert.That(Site.Send("GET", "/CitySvr_Patrol_Standard.Common/PatrolStandardRest.svc/Nothing").StatusCode, Is.EqualTo(System.Net.HttpStatusCode.NotFound));
        }
    }
}
