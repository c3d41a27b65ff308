using System;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 030_CityServer at rest/services/gpserver.svc (CityServer.GPServer): the GP tasks' metadata,
    /// the drainage plans (their tables made by the service itself) and the CAD export log.
    /// </summary>
    [TestFixture]
    public class GPServerTests
    {
        private const string Service = "/rest/services/gpserver.svc";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void DrainagePlanIsFoundByEachPipeItHoldsAndGoneOnceDeleted()
        {
            Site.Get(Service + "/sample/CreatePlanTable");
            // Once the tables stand, the same job lists the plans instead of creating them.
            Assert.That(JToken.Parse(Site.Get(Service + "/sample/CreatePlanTable")).Type, Is.EqualTo(JTokenType.Array));

            Assert.That(Site.Get(Service + "/sample/InsertData?strName=" + Q("东区切换") + "&strMetaData=m&strSrcRoad=" + Q("一号泵") +
                "&strDesRoad=" + Q("二号泵") + "&strCloseOID=11,12&strOpenOID=13&strPipeOID=701,702"), Is.EqualTo("\"数据保存成功\""));
            JArray plans = JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=702"));
            Assert.That(plans.Count, Is.EqualTo(1));
            Assert.That((string)plans[0]["strName"] + "|" + plans[0]["strSrcPump"] + ">" + plans[0]["strDesPump"] + "|" + plans[0]["strCloseValveOID"] + "|" + plans[0]["strOpenValveOID"],
                Is.EqualTo("东区切换|一号泵>二号泵|11,12|13"));
            // A pipe matches whole, not as a part of another's id.
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=70")).Count, Is.EqualTo(0));

            JArray all = JArray.Parse(Site.Get(Service + "/sample/CreatePlanTable"));
            string guid = (string)((JObject)all[all.Count - 1])["GUID"];
            Assert.That(Site.Get(Service + "/sample/DeleteData?strGUID=" + guid), Is.EqualTo("\"数据删除成功\""));
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=702")).Count, Is.EqualTo(0));
        }

        [Test]
        public void BufferAnalyseAnswersItsTaskAndParameters()
        {
            JObject task = JObject.Parse(Site.Get(Service + "/sample/bufferAnalyse?f=json"));
            Assert.That((string)task["name"], Is.EqualTo("BufferAnalyseTask"));
            Assert.That(((JArray)task["parameters"]).Count, Is.EqualTo(2));
            Assert.That((string)task["parameters"][0]["name"] + "," + task["parameters"][1]["direction"],
                Is.EqualTo("buffer_Analyse_As_Json,esriGPParameterDirectionOutput"));
            Assert.That(task["parameters"][1]["defaultValue"].Type, Is.EqualTo(JTokenType.Null));
        }
    }
}
