using System;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 054_CityServerMaintenancePeldaVex at rest/services/maintenance/peldavex.svc: the ledger devices of a well-entry
    /// application, and a device's work ticket on a case.
    /// </summary>
    [TestFixture]
    public class PeldaVexTests
    {
        private const string Service = "/rest/services/maintenance/peldavex.svc/";

        [Test]
        public void AnApplicationsDevicesAreSetAndRemoved()
        {
            string caseNo = "XJ" + new Random().Next();
            Execute("insert into 下井申请表 (工单编号) values (@p0)", caseNo);
            int id = Convert.ToInt32(Scalar("select ID from 下井申请表 where 工单编号 = @p0", caseNo));
            JObject set = JObject.Parse(Site.Post(Service + "AddAccountIDs?eventid=" + id, "[\"11\",\"12\",\"13\"]"));
            Assert.That((string)set["statusCode"], Is.EqualTo("0000"), set.ToString());
            Assert.That((string)JObject.Parse(Site.Get(Service + "DeleteAccountInfo?equipId=12&caseNo=" + caseNo))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select 台账编号 from 下井申请表 where ID = @p0", id), Is.EqualTo("11,13"));
            // Refused: an event id that is no number, a case with no devices.
            Assert.That((string)JObject.Parse(Site.Post(Service + "AddAccountIDs?eventid=x1", "[\"1\"]"))["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)JObject.Parse(Site.Get(Service + "DeleteAccountInfo?equipId=12&caseNo=NONE"))["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void ADevicesWorkTicketIsReadWithItsFeedback()
        {
            string caseNo = "ZYP" + new Random().Next();
            Execute("insert into 下井作业票 (台账ID, 工单编号, 作业单位, 监护人, 水深, 作业开始时间) values (77, @p0, N'排水一队', N'王五', N'1.2', '2024-05-01 08:00:00')", caseNo);
            Execute("insert into 检查下井任务表 (计划ID, 反馈ID, 工单编号) values (77, 901, @p0)", caseNo);
            JObject ticket = JObject.Parse(Site.Get(Service + "GetAssignmentTicketList?equipId=77&caseNo=" + caseNo));
            JToken t = ticket["getMe"][0];
            Assert.That(new[] { (string)t["AssignDept"], (string)t["Guardian"], (string)t["WaterDepth"], (string)t["FeedbackID"] }, Is.EqualTo(new[] { "排水一队", "王五", "1.2", "901" }));
            JObject none = JObject.Parse(Site.Get(Service + "GetAssignmentTicketList?equipId=78&caseNo=" + caseNo));
            Assert.That((string)none["say"]["statusCode"], Is.EqualTo("1004"));
        }
    }
}
