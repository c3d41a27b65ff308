/*
 * Checks two parts of the mobile server's REST service end to end: burst-analysis display fields
 * filtered by burst type, and the WeChat sign-in. Each test seeds the rows it needs through
 * WorkflowData, then parses the site's JSON answer. A ResultCode of 200 means success, and -100
 * means refusal with a readable ResultMessage. The agent-based sign-in also runs its calls through
 * a stub of the third-party APIs.
 */
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 060's mobile server (rest/services/mobileserver.svc): the burst analysis's display fields and the
    /// WeChat login's refusal of an app with no settings.
    /// </summary>
    [TestFixture]
    public class MobileServerTests
    {
        /// <summary>
        /// Base path of the service. Each call appends an operation route or a query to it.
        /// </summary>
        private const string Service = "/rest/services/mobileserver.svc/";

        [Test]
        public void BurstDisplayFieldsByType()
        {
            // Deleting first keeps the insert from duplicating the row when the test runs again
            // against the same database.
            WorkflowData.Execute("DELETE FROM BURST_ANALYZE_DISPLAY_CONFIG WHERE LayerName = N'阀门060'");
            // The row is tagged as a gas burst (燃气爆管分析), so only the GAS route should return it.
            // Its DisplayFields holds two names joined by a pipe, and that joined text is what
            // comes back.
            WorkflowData.Execute("INSERT INTO BURST_ANALYZE_DISPLAY_CONFIG (BurstType, FeatureMetaTypeName, LayerName, DisplayFields, MobileDisplayFields) VALUES (N'燃气爆管分析', N'阀门', N'阀门060', N'编号|口径', N'编号')");
            JObject gas = JObject.Parse(Site.Get(Service + "BurstAnalyze/GAS/BurstDisplayFields"));
            Assert.That((int)gas["ResultCode"], Is.EqualTo(200));
            Assert.That(gas["DataList"].ToString(), Does.Contain("阀门060").And.Contain("编号|口径"));
            // Another known type must not list the gas row, which shows the answer is filtered by
            // burst type.
            JObject pipe = JObject.Parse(Site.Get(Service + "BurstAnalyze/pipe/BurstDisplayFields"));
            Assert.That(pipe["DataList"].ToString(), Does.Not.Contain("阀门060"));
            // The same job on 316's mobile business service.
            Assert.That(Site.Get("/VelroMex.Code.Common/MobileBusinessREST.svc/BurstAnalyze/gas/BurstDisplayFields"), Does.Contain("阀门060"));

            // An unknown type such as water is refused with -100 and a 未知类型 message rather than
            // answered with an empty list.
            JObject other = JObject.Parse(Site.Get(Service + "BurstAnalyze/water/BurstDisplayFields"));
            Assert.That((int)other["ResultCode"], Is.EqualTo(-100));
            Assert.That((string)other["ResultMessage"], Does.Contain("未知类型"));
        }

        [Test]
        public void WeChatLoginRefusesAnAppWithoutSettings()
        {
            // The app name is escaped because it is Chinese text. No settings exist under that
            // name, so the answer must be -100 with a message naming the missing app.
            JObject answer = JObject.Parse(Site.Get(Service + "WX/GetWXUserUserBean?code=c1&appName=" + System.Uri.EscapeDataString("无此应用060")));
            Assert.That((int)answer["ResultCode"], Is.EqualTo(-100));
            Assert.That((string)answer["ResultMessage"], Does.Contain("请先配置无此应用060微应用"));
        }

        [Test]
        public void AWeChatWorkSignInByAgentIdFindsTheAccountsUserAndAnUnknownAgentIsRefused()
        {
            // The app 工单316 (agent 1000316) of the dictionary VelroMexTests.WorkApps puts in before any test.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 6001");
            // The password is stored as the hash from SHA_EncryptHash. The wxid column links this
            // user to the id the stub returns for code060.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, PASSWORD, wxid) VALUES (6001, N'移动员060', 'mb060', N'正常', @p0, 'wx060')",
                Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("3.1415926"));
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 6001");
            // Both groups are removed before being added again, so reruns don't collide on their
            // fixed IDs.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (6011, 6012)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (6011, N'移动部门060', 1, '1-6011', 1)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (6012, N'移动巡检060', 2, '2-6012', 1, N'手持系统')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (6001, 6011), (6001, 6012)");
            // The stub answers with these corp credentials. Its Codes map turns the sign-in code
            // code060 into the wxid seeded above.
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "wxcorp316", CorpSecret = "wxsecret316" };
            apis.Codes["code060"] = "wx060";
            // The object OGCProxy returns is disposed when the block ends, so both sign-in calls
            // must run inside it.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                // Agent 1000316 has an app configured, so code060 resolves to wx060 and the answer
                // lists user 6001's name. The full answer is printed if the code isn't 200.
                JObject signedIn = JObject.Parse(Site.Get(Service + "WX/GetWXUserUserBeanV2?code=code060&agentId=1000316"));
                Assert.That((int)signedIn["ResultCode"], Is.EqualTo(200), signedIn.ToString());
                Assert.That(signedIn["DataList"].ToString(), Does.Contain("移动员060"));
                // The same code with an agent that has no app configured is refused with a message
                // asking for the corp id.
                JObject unknown = JObject.Parse(Site.Get(Service + "WX/GetWXUserUserBeanV2?code=code060&agentId=1000999"));
                Assert.That((string)unknown["ResultMessage"], Does.Contain("请先配置微应用corpid"));
            }
        }
    }
}
