using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 243_PeldaviaMapGISCitySvrDMA (Services/Peldavia_MapGISCitySvr_DMA/REST/DMAREST.svc): each job names a map
    /// service that the older services know and is handed to that service's DMA plug-in (Assembly.xml, group DMA);
    /// a name that no service holds is refused before any plug-in is loaded.
    /// </summary>
    [TestFixture]
    public class PeldaviaDMATests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_DMA/REST/DMAREST.svc/";

        [Test]
        public void AJobOnAMapServiceThatNoServiceHoldsIsRefused()
        {
            foreach (string path in new[] { "nosuchdma/DMA/GetMDAConf", "nosuchdma/DMA/QueryAreaMeters?areaLayerName=a&areaNo=1", "nosuchdma/DMA/QueryOneLevelDMA?startYear=2020&startMonth=1&endYear=2020&endMonth=2" })
                using (var response = Site.Send("GET", Service + path))
                {
                    Assert.That((int)response.StatusCode, Is.EqualTo(500), path);
                    Assert.That(Site.Read(response), Does.Contain("服务名nosuchdma无效"), path);
                }
            Assert.That(Site.Post(Service + "nosuchdma/DMA/SaveAreaRules", "areaNo=1&areaLayerName=a&ruleContent=r", "application/x-www-form-urlencoded"), Does.Contain("服务名nosuchdma无效"));
        }
    }
}
