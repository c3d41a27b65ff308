/*
 * Checks the aicares service's TestCSharpMATLAB call against sensor readings the test writes
 * straight into SensorHistory through WorkflowData.Execute. Readings of two new sensors are read
 * back over HTTP, and a request naming a single sensor must be refused.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 125_CityServerAICares at rest/services/aicares.svc: the sensors' history read from the SCADA
    /// database (the scada connection, SensorHistory). Its cleaning and prediction jobs run Python
    /// programs that are not in the tree and are not tried here.
    /// </summary>
    [TestFixture]
    public class AICaresTests
    {
        private const string Service = "/rest/services/aicares.svc";

        [Test]
        public void TestCSharpMATLABReadsTheHistoryOfTwoSensorsAndRefusesOne()
        {
            // Random sensor ids keep rows from earlier runs out of the reply; b is a plus a
            // suffix, so the two ids differ but share a prefix.
            string a = "AI" + Guid.NewGuid().ToString("N").Substring(0, 8), b = a + "B";
            string sql = "insert into SensorHistory (SensorID, PV, PT) values (@p0, @p1, @p2)";
            Execute(sql, a, 1.23456, new DateTime(2024, 3, 1, 8, 0, 0));
            Execute(sql, a, 2.5, new DateTime(2024, 3, 1, 8, 5, 0));
            Execute(sql, b, 7.0, new DateTime(2024, 3, 1, 8, 0, 0));
            // This reading of sensor a lies after the endTime asked for, so the reply must leave
            // it out.
            Execute(sql, a, 9.9, new DateTime(2024, 4, 1, 8, 0, 0));

            // Both ids go comma-separated in sensorIds; status 0000 is the accepted answer, and
            // the whole reply goes into the failure message.
            JObject reply = JObject.Parse(Site.Get(Service + "/TestCSharpMATLAB?sensorIds=" + a + "," + b + "&startTime=2024-03-01&endTime=2024-03-31"));
            Assert.That((string)reply["say"]["statusCode"], Is.EqualTo("0000"), reply.ToString());
            JToken first = reply["getMe"].Single(s => (string)s["sensorID"] == a);
            // 1.23456 comes back as the string 1.2346, rounded to four decimals, and 2.5 stays as
            // it is, in the order the readings were taken.
            Assert.That(first["sensorValue"].Select(v => (string)v["PV"]), Is.EqualTo(new[] { "1.2346", "2.5" }));
            Assert.That(reply["getMe"].Single(s => (string)s["sensorID"] == b)["sensorValue"].Count(), Is.EqualTo(1));

            // The same range with one sensor must give status 2001 and an empty getMe.
            reply = JObject.Parse(Site.Get(Service + "/TestCSharpMATLAB?sensorIds=" + a + "&startTime=2024-03-01&endTime=2024-03-31"));
            Assert.That((string)reply["say"]["statusCode"], Is.EqualTo("2001"));
            Assert.That(reply["getMe"], Is.Empty);
        }
    }
}
