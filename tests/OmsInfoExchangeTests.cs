/*
 * Exercises the OMS InfoExchange service over HTTP and checks its JSON answers. The first test
 * stores a named drawing, sees a second save under that name refused, finds the drawing in the
 * listing and deletes it by ID. The second test parses the counts out of the rolling information
 * text. It reads them before and after putting patrollers and events straight into the workflow
 * database, and compares the two readings.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 063's OMS InfoExchange (rest/services/OMS/InfoExchange.svc): the drawings kept by name (on the main database,
    /// SQL Server here) and the patrol's rolling information.
    /// </summary>
    [TestFixture]
    public class OmsInfoExchangeTests
    {
        private const string Service = "/rest/services/OMS/InfoExchange.svc/";

        [Test]
        public void DrawingsAreKeptByNameListedAndDeleted()
        {
            // An eight-character random suffix keeps the name unique to this run, so the duplicate
            // and absence checks see only this test's drawing.
            string name = "oms063_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JObject added = JObject.Parse(Site.Get(Service + "InsertDynamicPainting?name=" + name + "&graphics=" + Uri.EscapeDataString("{\"x\":1}")));
            Assert.That((bool)added["IsSuccess"], Is.True, (string)added["Msg"]);
            // Same name again, this time sent in the request body; the service has to refuse it
            // and keep a single drawing under that name.
            JObject again = JObject.Parse(Site.Post(Service + "InsertDynamicPainting", "name=" + name + "&graphics=g", "text/plain"));
            Assert.That((bool)again["IsSuccess"], Is.False);
            Assert.That((string)again["Msg"], Does.Contain("已存在"));

            JObject list = JObject.Parse(Site.Get(Service + "GetDynamicPaintings"));
            JToken mine = null;
            foreach (JToken g in list["GraphicsList"])
                if ((string)g["Name"] == name) mine = g;
            Assert.That(mine, Is.Not.Null);
            Assert.That((string)mine["Graphics"], Is.EqualTo("{\"x\":1}"));

            // Deletion goes by the row ID found in the listing, not by name.
            JObject deleted = JObject.Parse(Site.Post(Service + "DeleteDynamicPainting", "ids=" + (string)mine["ID"], "text/plain"));
            Assert.That((bool)deleted["IsSuccess"], Is.True, (string)deleted["Msg"]);
            Assert.That(Site.Get(Service + "GetDynamicPaintings"), Does.Not.Contain(name));
        }

        [Test]
        public void RollingInfoCountsPatrollersOnlineAndTodaysEvents()
        {
            // Returns patrollers, online patrollers and today's events, in that order; a missing
            // event sentence counts as 0.
            Func<int[]> counts = () =>
            {
                JArray info = JArray.Parse(Site.Get(Service + "GetRollingInfo"));
                Match m = Regex.Match((string)info[0], @"共 (\d+) 人，当前在线 (\d+) 人");
                Assert.That(m.Success, (string)info[0]);
                Match e = Regex.Match((string)info[1], @"共有 (\d+)个巡检事件");
                return new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), e.Success ? int.Parse(e.Groups[1].Value) : 0 };
            };
            // Only the differences are compared, since the shared database may already hold other
            // patrollers and events.
            int[] before = counts();
            // Of these three rows, 63001 and 63002 have EXIST = 1, and only 63001 also has STATE =
            // 1, so the expected rises are 2 patrollers and 1 online.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (63001, 1, 1)");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (63002, 0, 1)");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (63003, 1, 0)");
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SID, REPORT_Time) VALUES ('oms063', @p0)", DateTime.Now);
            // Two days old, so only the event inserted just before it counts as today's, a rise of
            // 1.
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SID, REPORT_Time) VALUES ('oms063', @p0)", DateTime.Now.AddDays(-2));
            try
            {
                int[] after = counts();
                Assert.That(after[0] - before[0], Is.EqualTo(2), "patrollers");
                Assert.That(after[1] - before[1], Is.EqualTo(1), "online");
                Assert.That(after[2] - before[2], Is.EqualTo(1), "today's events");
            }
            finally
            {
                // Runs even when an assertion fails, so a rerun starts from the same counts.
                WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID IN (63001, 63002, 63003)");
                WorkflowData.Execute("DELETE FROM EVENTINFO WHERE EVENT_SID = 'oms063'");
            }
        }
    }
}
