using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 308's high floor service at Services/IxroTia/REST/HighFloorREST.svc: the meters, their users and the valves
    /// that cut them off, from the GIS server stand-in's map tests/GisMaps/highfloor.json (a source S1, valves V1 and
    /// V2, meters M101 and M102 along one main), published as an old map service; and the valve closings the mobile
    /// client reports (CIV_GC_EFFECTEDUSER_SX).
    /// </summary>
    [TestFixture]
    public class HighFloorTests
    {
        private const string Service = "/Services/IxroTia/REST/HighFloorREST.svc/";
        private static readonly XNamespace Ns = "http://schemas.datacontract.org/2004/07/IxroTia";

        private static XElement Get(string operation)
        {
            return XElement.Parse(Site.Get(Service + operation));
        }

        /// <summary>Each record's value of the field.</summary>
        private static string[] Values(XElement records, string field)
        {
            return records.Elements(Ns + "RtnRcdInfo").Select(r => r.Descendants(Ns + "FiledInfo")
                .Single(f => (string)f.Element(Ns + "FiledName") == field).Element(Ns + "FiledVal").Value).ToArray();
        }

        [Test]
        public void MetersTheirUsersAndTheValvesThatCutThemOffComeFromTheMap()
        {
            using (var map = new OldMapService("highfloor"))
            {
                string svr = "svrName=" + Uri.EscapeDataString(map.Name);
                Assert.That(Get("GetMeterNo?" + svr + "&likeVal=M10").Elements().Select(e => e.Value), Is.EqualTo(new[] { "M101", "M102" }));
                Assert.That(Values(Get("GetUserInfo?" + svr + "&meterNo=M101"), "户名"), Is.EqualTo(new[] { "张三" }));

                XElement valves = XElement.Parse(Get("GetCloseValveInfo?" + svr + "&meterNo=M101").Value);
                Assert.That(valves.Elements("Valve").Select(v => (string)v.Element("编号")), Is.EqualTo(new[] { "V1", "V2" }));
                // Closing V2 leaves M102 without water; closing V1 as well, M101 too.
                Assert.That(Values(Get("GetStopUserInfo?" + svr + "&closeValveInfo=V2"), "编号"), Is.EqualTo(new[] { "M102" }));
                Assert.That(Values(Get("GetStopUserInfo?" + svr + "&closeValveInfo=V1,V2"), "编号"), Is.EqualTo(new[] { "M101", "M102" }));

                // A meter the map lacks is answered with nothing; a service that is not published is refused.
                Assert.That(Get("GetUserInfo?" + svr + "&meterNo=M999").Attribute(XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance"))?.Value, Is.EqualTo("true"));
                using (var response = Site.Send("GET", Service + "GetMeterNo?svrName=h18无此服务&likeVal=M"))
                {
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                    Assert.That(Site.Read(response), Does.Contain("服务名无效"));
                }
            }
        }

        [Test]
        public void ValveClosingsReportedByTheMobileClientAreListedWithTheUsersName()
        {
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (N'h18巡检员', 'h18.patrol')");
            object user = WorkflowData.Scalar("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 工号 = 'h18.patrol'");
            try
            {
                string report = "MobileReportInfos?userID=" + user + "&position=" + Uri.EscapeDataString("东街") + "&reportTime="
                    + Uri.EscapeDataString("2031-05-01 10:00") + "&meterNo=H18M101&valveNum=2&valvaList=V1,V2";
                Assert.That(Get(report).Value, Is.EqualTo("上报成功"));

                XNamespace module = "http://schemas.datacontract.org/2004/07/IxroTia.Code.Module";
                XElement list = Get("FetchMobileReportInfos?start=2031-05-01&end=2031-05-02&bkh=H18M");
                XElement info = list.Elements(module + "MobileReportInfo").Single();
                Assert.That((string)info.Element(module + "UserName"), Is.EqualTo("h18巡检员"));
                Assert.That((string)info.Element(module + "ValveList"), Is.EqualTo("V1,V2"));
                Assert.That((string)info.Element(module + "SN"), Is.EqualTo("1"));
                Assert.That(Get("FetchMobileReportInfos?start=2031-06-01&end=2031-06-02&bkh=H18M").Elements(), Is.Empty);

                // A user that is not there, or a count that is not a number, is refused before anything is written.
                using (var response = Site.Send("GET", Service + report.Replace("userID=" + user, "userID=987654")))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                using (var response = Site.Send("GET", Service + report.Replace("valveNum=2", "valveNum=two")))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GC_EFFECTEDUSER_SX WHERE MeterNo = 'H18M101'"), Is.EqualTo(1));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_GC_EFFECTEDUSER_SX WHERE MeterNo = 'H18M101'");
                WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 工号 = 'h18.patrol'");
            }
        }
    }
}
