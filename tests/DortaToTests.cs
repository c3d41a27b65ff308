/*
 * Checks that the settings service can be reached: a GET of its FlowViewManage/test path must
 * answer XML whose text is success.
 */
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>328's system settings service (Services/DortaTo/REST/SystemSetREST.svc): its reachability check.</summary>
    [TestFixture]
    public class DortaToTests
    {
        [Test]
        public void ServiceAnswersItsCheck()
        {
            Assert.That(XElement.Parse(Site.Get("/Services/DortaTo/REST/SystemSetREST.svc/FlowViewManage/test")).Value, Is.EqualTo("success"));
        }
    }
}
