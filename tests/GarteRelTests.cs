using System;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 040_TaldaLor at rest/services/integratedserver/garterel.svc: the plants' production costs by day, on rows the
    /// test puts in the database stand-in itself.
    /// </summary>
    [TestFixture]
    public class GarteRelTests
    {
        private const string Service = "/rest/services/integratedserver/garterel.svc/";

        [Test]
        public void PlantCostsAreListedDayByDay()
        {
            WorkflowData.Execute("DELETE FROM 制水成本信息表 WHERE 日期 >= '1999-02-01' AND 日期 < '1999-03-01'");
            WorkflowData.Execute("INSERT INTO 制水成本信息表 (日期, 耗电量, 盐酸, 亚氯酸钠, 聚合氯化铝铁, 水厂名称) VALUES ('1999-02-03', 1200.5, 3, 4, 5, '第二水厂')");

            using (var response = Site.Send("GET", Service + "FactoryCostResultSelect?year=1999&month=2&perT=0"))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), body);
                JArray days = JArray.Parse(body);
                Assert.That(days, Has.Count.EqualTo(28));
                Assert.That((string)days[2]["sc2ELEC"], Is.EqualTo("1200.5"));
                Assert.That((string)days[2]["sc2PAFC"], Is.EqualTo("5"));
                Assert.That((string)days[3]["sc2ELEC"], Is.Null.Or.Empty);
            }

            using (var response = Site.Send("GET", Service + "FactoryCostResultSelect?year=1999&month=13&perT=0"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }
    }
}
