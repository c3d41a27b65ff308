using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 026's general project service (rest/services/generalporject.svc) on the GIS server and the platforms: the water cut
    /// report of a burst (BJ/CreateCutReportWater) on the map service gp026cut (tests/GisMaps/gp026cut.json, published for
    /// the test: the source S1 at 509400,3320100 feeds P1 to valve V1, P2 on to the joint at 509650 whence P3 and P6 reach
    /// meters M1 (幸福小区) and M3 (东风小区), and P4 to valve V2, past which P5 reaches M2 (光明小区)), its notice posted to a
    /// route of the HTTP stand-in; and an attachment linked to the work sheet platform's order (QDProject/SentImgUrl).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GeneralPorjectCutTests
    {
        private const string Service = "/rest/services/generalporject.svc/";

        private static readonly string Servers = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "MapServers");

        private static string N(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>The GCJ-02 position (lat, lng) of a map point, by the geocode service's conversions on the solution's parameters.</summary>
        private static double[] Gcj(double x, double y)
        {
            JObject bl = JObject.Parse(Site.Get("/rest/services/geocodeserver.svc/CoordinateTransReverse?x=" + N(y) + "&y=" + N(x)));
            JObject gcj = JObject.Parse(Site.Get("/rest/services/geocodeserver.svc/WGS84ToGCJ02?B=" + N((double)bl["B"]) + "&L=" + N((double)bl["L"])));
            return new[] { (double)gcj["B"], (double)gcj["L"] };
        }

        /// <summary>A top node of the data dictionary made afresh with its children (name, value, ...); none given: dropped.</summary>
        private static void Dictionary(string top, params string[] children)
        {
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1); DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top);
            if (children.Length == 0) return;
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', -1)", top);
            for (int i = 0; i < children.Length; i += 2)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) SELECT @p1, @p2, NODEID, @p3 FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top, children[i], children[i + 1], i);
        }

        [Test]
        public void ABurstsCutOffUsersAreasAreNoticedToThePlatformAndAPlaceCuttingOffNoUserIsRefused()
        {
            GisMaps.Put("gp026cut");
            string civs = Path.Combine(Servers, "gp026cut.civs");
            JObject service = JObject.Parse(File.ReadAllText(Path.Combine(Servers, "waternet.civs")));
            service["m_MapServiceInfo"]["mapName"] = "gp026cut";
            ((JArray)service["m_LayersDetails"][2]["fields"]).Add(new JObject { ["name"] = "位置", ["alias"] = "位置", ["type"] = "civFieldTypeString" });
            File.WriteAllText(civs, service.ToString());
            Dictionary("停水报告配置", "url", "http://127.0.0.1:8120/cut026/notice", "Level2", "4");
            var notices = new List<JObject>();
            Func<double[], string, JObject> report = (at, level) => JObject.Parse(Site.Get(Service + "BJ/CreateCutReportWater?lat=" + N(at[0]) + "&lng=" + N(at[1]) + "&level=" + level + "&mapServerName=gp026cut"));
            try
            {
                Site.Get("/rest/services.svc/ReLoadAllConfig");
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").Route("/cut026/", (context, p, body) => { lock (notices) notices.Add(JObject.Parse(body)); return "{\"code\":0}"; }))
                {
                    // A burst on P2: V1 and V2 close it off, and with it M1 and M3.
                    JObject done = report(Gcj(509600, 3320110), "2");
                    Assert.AreEqual("True||", done["success"] + "|" + done["errMsg"] + "|" + done["message"], done.ToString());
                    // On P1, between the source and V1, no user is cut off however far the search goes.
                    JObject none = report(Gcj(509450, 3320105), "2");
                    Assert.AreEqual("False|未查询到受影响的设备！", none["success"] + "|" + none["errMsg"], none.ToString());
                }
                JObject notice = notices.Single();
                Assert.AreEqual("幸福小区,东风小区停水公告|2|15|False", notice["issueAddress"] + "|" + notice["level"] + "|" + notice["sourceCode"] + "|" + notice["levelAuto"]);
                Assert.That((string)notice["issueDescribe"], Does.StartWith("因爆管停水范围为幸福小区,东风小区，停水时间从").And.EndWith("，共计4小时"));
            }
            finally
            {
                File.Delete(civs);
                Site.Get("/rest/services.svc/ReLoadAllConfig");
                Dictionary("停水报告配置");
            }
        }

        [Test]
        public void AnAttachmentIsLinkedToTheWorkSheetPlatformsOrderAndAMissingSettingIsRefused()
        {
            string[] settings = { "工单推送URL", "http://127.0.0.1:8120/ws026/push", "用户ID获取URL", "http://127.0.0.1:8120/ws026/user", "附件事件关联URL", "http://127.0.0.1:8120/ws026/relate",
                "AppKey", "qd026", "附件上传URL", "http://127.0.0.1:8120/ws026/upload", "sourceSystem", "gis", "targetSystem", "ws", "serviceNameSB", "sb026" };
            Dictionary("工单对接配置", settings);
            string posted = null, key = null;
            string request = Service + "QDProject/SentImgUrl?number=WS026-1&path=" + Uri.EscapeDataString("/upload/026.jpg");
            try
            {
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").Route("/ws026/relate", (context, p, body) => { key = context.Request.Headers["X-AppKey"]; posted = body; return "[]"; }))
                    Assert.AreEqual("\"\"", Site.Get(request));
                JObject sent = JObject.Parse(posted);
                Assert.AreEqual("qd026|2|WS026-1|230704_162645.jpg", key + "|" + sent["relationType"] + "|" + sent["relationId"] + "|" + sent["fileInfos"].Single()["fileName"]);

                Dictionary("工单对接配置", settings.Take(6).Concat(settings.Skip(8)).ToArray());
                using (var response = Site.Send("GET", request))
                    Assert.AreEqual(500, (int)response.StatusCode);
            }
            finally
            {
                Dictionary("工单对接配置");
            }
        }
    }
}
