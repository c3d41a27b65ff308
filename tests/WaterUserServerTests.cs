using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 085_CityServerWaterUserServer at rest/services/wateruserserver.svc. Its jobs all hand on
    /// to the GIS server (left for the GIS server issue); before that each looks up the map service.
    /// </summary>
    [TestFixture]
    public class WaterUserServerTests
    {
        private const string Service = "/rest/services/wateruserserver.svc";

        [Test]
        public void AnUnknownMapServiceIsRefused()
        {
            JObject result = JObject.Parse(Site.Get(Service + "/nosuch/getLayerDev?userTableName=x"));
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Is.EqualTo("数据服务不存在：nosuch"));
        }
    }
}
