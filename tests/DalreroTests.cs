using System;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 057_CityServerMaintenanceDALRERO at rest/services/maintenance/dalrero.svc: a flow node's activity with a user's ID,
    /// and the meter centre's messages marked read.
    /// </summary>
    [TestFixture]
    public class DalreroTests
    {
        private const string Service = "/rest/services/maintenance/dalrero.svc/CaseManage/";

        [Test]
        public void ANodesActivityComesWithTheUsersId()
        {
            int k = new Random().Next(500000, 599999);
            Execute("insert into FLOW_USERS (用户ID, 名称) values (@p0, @p1)", k, "表务员" + k);
            Execute("insert into FLOWCTRLTBL (流程ID, 流程名称) values (@p0, @p1)", k, "发表" + k);
            Execute("insert into FLOWNODE (活动ID, 流程ID, 节点名称) values (@p0, @p0, N'完善用户信息')", k);
            JObject found = JObject.Parse(Site.Get(Service + "getActiveAndUserID?flowName=" + Uri.EscapeDataString("发表" + k) + "&nodeName=" + Uri.EscapeDataString("完善用户信息") + "&userName=" + Uri.EscapeDataString("表务员" + k)));
            Assert.That((string)found["getMe"][0], Is.EqualTo(k + "/" + k));
            // Refused: a user who is not there.
            JObject refused = JObject.Parse(Site.Get(Service + "getActiveAndUserID?flowName=" + Uri.EscapeDataString("发表" + k) + "&nodeName=x&userName=" + Uri.EscapeDataString("无此人")));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void AMeterCentreMessageIsMarkedRead()
        {
            string caseNo = "BW" + new Random().Next();
            Execute("insert into 表务中心消息表 (工单编号, 是否已读) values (@p0, 0)", caseNo);
            int id = Convert.ToInt32(Scalar("select ID from 表务中心消息表 where 工单编号 = @p0", caseNo));
            Assert.That((string)JObject.Parse(Site.Get(Service + "updateNoticeState?id=" + id + "&state=1"))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToInt32(Scalar("select 是否已读 from 表务中心消息表 where ID = @p0", id)), Is.EqualTo(1));
            Assert.That((string)JObject.Parse(Site.Get(Service + "updateNoticeState?id=0&state=1"))["statusCode"], Is.EqualTo("4001"));
        }
    }
}
