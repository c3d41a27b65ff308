/*
 * Drives the portal service's JSON endpoints and checks their effects in the database. The
 * endpoints cover enterprises and their sites, user registration, WeChat binding and sign-in,
 * verification texts, server and site operations, and messages pushed to the service account's
 * followers. Each test first writes its users, groups and rows under fixed IDs through
 * WorkflowData, deleting any leftovers, then calls Get and reads the status with Code or the
 * reply's own fields. Outside parties the service calls during a test, an SmsGateway route or a
 * HostPeer, are opened in a using block that spans only those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 067's portal (rest/services/portal.svc): the enterprises on their sites, the verification codes and WeChat
    /// sign-ins through the QCloud helper's stand-in (the SMS stand-in's /qcloud routes, port 8120), and the platform's
    /// servers with the host management peer's stand-in (Thrift, port 10086 of the host the connection string names).
    /// </summary>
    [TestFixture]
    public class PortalTests
    {
        /// <summary>
        /// Prefix joined to every relative path; replies that are not JSON objects are read with
        /// Site.Get and this prefix directly.
        /// </summary>
        private const string Service = "/rest/services/portal.svc/";

        private static string Q(string value)
        {
            // A null value becomes an empty parameter rather than throwing.
            return Uri.EscapeDataString(value ?? "");
        }

        private static JObject Get(string path)
        {
            // The body must be a JSON object; replies that are a bare JSON string, such as "\"\"",
            // would make JObject.Parse throw.
            return JObject.Parse(Site.Get(Service + path));
        }

        private static string Code(JObject answer)
        {
            // The status sits under "say" when that object is present, otherwise at the top level.
            JToken say = answer["say"] ?? answer;
            // Gives the bare code, such as "0000", only when errMsg is present and empty;
            // otherwise it gives the code, a colon and the message, which is what the StartsWith
            // and Contains checks match against.
            return (string)say["statusCode"] + ((string)say["errMsg"] == "" ? "" : ":" + say["errMsg"]);
        }

        private static void User(int id, string loginName, string name)
        {
            // The user's roles and row are removed before the insert, so each user starts with
            // status 正常 and no roles; the login name goes into 工号.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", id);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, @p1, @p2, N'正常')", id, name, loginName);
        }

        [Test]
        public void AnEnterpriseTakesAFreeSiteWithItsAdministratorAndAnOutsiderCannotSwitchToIt()
        {
            User(96701, "pt067a", "企业管理员067");
            User(96702, "pt067b", "外人067");
            WorkflowData.Execute("DELETE FROM CIV_门户_站点资源表 WHERE 站点代码 LIKE 'pt067%'");
            // The job takes the first free site: the test's is the only one (another fixture's free site may share its code with a taken one).
            WorkflowData.Execute("UPDATE CIV_门户_站点资源表 SET 是否可用 = 0 WHERE 是否可用 = 1");
            // A free site (是否可用 1), which after the update above is the only free one.
            WorkflowData.Execute("INSERT INTO CIV_门户_站点资源表 (站点代码, 站点名称, 服务器地址, 服务器端口号, 是否可用) VALUES ('pt067s', N'站点067', '127.0.0.1', '8117', 1)");
            // An enterprise before it, so that its ID is not 1, the count of rows a join adds.
            WorkflowData.Execute("INSERT INTO CIV_门户_企业信息表 (企业名称) SELECT N'占位067' WHERE NOT EXISTS (SELECT 1 FROM CIV_门户_企业信息表 WHERE 企业名称 = N'占位067')");
            // Empty inviter and site values ask for a new enterprise; the reply's info carries the
            // new enterprise's ID.
            JObject added = Get("AuthorityManage/AddEnterpriseInfo?userID=96701&userName=" + Q("企业管理员067") + "&enterpriseName=" + Q("企业067") + "&type=" + Q("水务") + "&inviter=&site=&city=" + Q("杭州"));
            Assert.That(Code(added), Is.EqualTo("0000"), added.ToString());
            int enterprise = int.Parse((string)added["info"]);
            // The enterprise row points to its site through 站点ID, and this finds the site the job
            // assigned.
            string site = (string)WorkflowData.Scalar("SELECT s.站点代码 FROM CIV_门户_企业信息表 e JOIN CIV_门户_站点资源表 s ON e.站点ID = s.ID WHERE e.ID = @p0", enterprise);
            Assert.That(WorkflowData.Scalar("SELECT 是否可用 FROM CIV_门户_站点资源表 WHERE 站点代码 = @p0", site), Is.EqualTo(0), "the site is taken");
            // The creator becomes the enterprise's administrator.
            Assert.That(WorkflowData.Scalar("SELECT 是否为管理员 FROM CIV_门户_用户信息扩展表 WHERE 用户ID = 96701 AND 所属企业ID = @p0", enterprise), Is.EqualTo(1));
            Assert.That((string)Get("AuthorityManage/GetOUNameBystationNo?stationNo=" + Q(site))["info"], Is.EqualTo("企业067"));
            Assert.That((string)Get("AuthorityManage/GetstationNoByID?id=" + enterprise)["info"], Is.EqualTo(site));
            // An unknown site code gives status 0001.
            Assert.That(Code(Get("AuthorityManage/GetOUNameBystationNo?stationNo=pt067none")), Does.StartWith("0001"));

            // A user who joins the site's enterprise through an inviter gets that enterprise's ID back.
            User(96709, "pt067j", "受邀人067");
            // With an inviter and a site, and no enterprise name, the user joins the enterprise
            // that holds that site.
            JObject joined = Get("AuthorityManage/AddEnterpriseInfo?userID=96709&userName=" + Q("受邀人067") + "&enterpriseName=&type=&inviter=96701&site=" + Q(site) + "&city=");
            Assert.That(Code(joined) + "," + joined["info"], Is.EqualTo("0000," + enterprise), joined.ToString());

            // The administrator, a member of the enterprise, may switch to it; 96702 holds no
            // membership and is refused with 1001.
            Assert.That(Code(Get("AuthorityManage/ChangeGroup?groupID=" + enterprise + "&userID=96701")), Is.EqualTo("0000"));
            Assert.That(Code(Get("AuthorityManage/ChangeGroup?groupID=" + enterprise + "&userID=96702")), Does.StartWith("1001"));
        }

        [Test]
        public void AVerificationCodeIsTextedToAMobileAndAnotherNumberIsRefused()
        {
            // No sign-in accounts are needed here; the route records each text in
            // QCloudSmsReceived as a (phone, text) pair.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").QCloud(new Dictionary<string, string[]>()))
            {
                JObject sent = Get("SendVerificationCode?phoneNumber=13800067000");
                Assert.That((int)sent["result"], Is.EqualTo(0), sent.ToString());
                KeyValuePair<string, string> message = gateway.QCloudSmsReceived.Single();
                Assert.That(message.Key, Is.EqualTo("13800067000"));
                // The text must contain six digits in a row, the verification code.
                Assert.That(Regex.IsMatch(message.Value, @"\d{6}"), Is.True, message.Value);
                // A number of five digits is refused with 1016, and the count that follows shows
                // no second text was sent.
                Assert.That((int)Get("SendVerificationCode?phoneNumber=12345")["result"], Is.EqualTo(1016));
                Assert.That(gateway.QCloudSmsReceived.Count, Is.EqualTo(1));
            }
        }

        [Test]
        public void AWeChatSignInIsKeptForItsStateWithItsAccountAndAnUnknownCodeIsRefused()
        {
            User(96703, "pt067c", "微信用户067");
            WorkflowData.Execute("UPDATE FLOW_USERS SET wxid = 'wx067' WHERE 用户ID = 96703");
            // Each sign-in code maps to a WeChat ID, a nickname and an avatar.
            var accounts = new Dictionary<string, string[]> { ["code067"] = new[] { "wx067", "微信昵称067", "http://img/067.png" } };
            using (new SmsGateway("http://127.0.0.1:8120/").QCloud(accounts))
            {
                JObject signedIn = Get("GetWXUserInfo?code=code067&state=st067");
                Assert.That((int)signedIn["ResultCode"], Is.EqualTo(200), signedIn.ToString());
                // userid is the WeChat ID, and CivUserID is the user whose wxid matches it.
                Assert.That((string)signedIn["userid"] + "," + signedIn["CivUserID"], Is.EqualTo("wx067,96703"));
                Assert.That((string)signedIn["CivToken"], Is.Not.Empty);
                // The nickname is saved in the third-party accounts table under the WeChat ID.
                Assert.That(WorkflowData.Scalar("SELECT 帐号昵称 FROM CIV_门户_第三方帐号表 WHERE 帐号ID = 'wx067'"), Is.EqualTo("微信昵称067"));

                // The page asks again with the state alone (no code): the sign-in kept for it.
                JObject again = Get("GetWXUserInfo?code=&state=st067");
                Assert.That((string)again["userid"] + "," + again["CivUserID"], Is.EqualTo("wx067,96703"), again.ToString());

                // A code the accounts map does not hold is refused with -200.
                JObject refused = Get("GetWXUserInfo?code=bad067&state=st067b");
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-200));
                Assert.That((string)refused["ResultMessage"], Does.Contain("微信服务器返回异常"));

                // GetWXid on the same unknown code gives -100 with 微信授权失败.
                JObject noId = Get("GetWXid?code=bad067");
                Assert.That((int)noId["ResultCode"] + "," + noId["ResultMessage"], Does.StartWith("-100,").And.Contain("微信授权失败"), noId.ToString());
            }
        }

        [Test]
        public void TheServersReportTheirHostAndTheirSitesAreCreatedAndDestroyedByAnOperationsAdministrator()
        {
            User(96704, "pt067d", "运维管理员067");
            User(96705, "pt067e", "普通用户067");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 96701");
            // The group 96701 is named 客户运维管理员, and user 96704 holds it while 96705 holds nothing.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (96701, N'客户运维管理员', 2, '2-96701', 1)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (96704, 96701)");
            WorkflowData.Execute("DELETE FROM CIV_运维_服务器资源表 WHERE 服务器代码 = 'srv067'");
            WorkflowData.Execute("INSERT INTO CIV_运维_服务器资源表 (服务器名称, 服务器代码, IP地址, MAC地址) VALUES (N'主机067', 'srv067', '127.0.0.1', '00-00')");
            // The peer answers as host h067; GetServers asks it about the server whose IP is
            // 127.0.0.1.
            using (var peer = new HostPeer(10086, "h067", "127.0.0.1"))
            {
                // getSource=true asks for the machine's resource figures in sourceInfo besides
                // hostInfo.
                JObject servers = Get("OMManage/GetServers?userID=96704&serverID=&serverIP=127.0.0.1&queryKey=srv067&getSource=true");
                Assert.That(Code(servers), Is.EqualTo("0000"), servers.ToString());
                JToken server = servers["getMe"].Single();
                Assert.That((string)server["hostInfo"]["Hostid"], Is.EqualTo("h067"));
                // The process count must be above zero, and storage is a percentage from 0 to 100.
                Assert.That((int)server["sourceInfo"]["process"], Is.GreaterThan(0), "the processes of this machine");
                Assert.That((double)server["sourceInfo"]["storage"], Is.InRange(0.0, 100.0));
                // The ordinary user is refused with 权限验证失败.
                Assert.That(Code(Get("OMManage/GetServers?userID=96705&serverID=&serverIP=&queryKey=&getSource=true")), Does.Contain("权限验证失败"));

                JObject history = Get("OMManage/GetServerSourceHistory?userID=96704&hostID=h067&timeFrom=2000-01-01&timeTo=2100-01-01&keys=cpu,storage");
                Assert.That(Code(history), Is.EqualTo("0000"), history.ToString());
                Assert.That(history["getMe"][0]["values"].Select(v => (string)v["sourceType"]), Does.Contain("cpu"));

                Assert.That(Code(Get("OMManage/CreateSite?userID=96705&server=127.0.0.1")), Does.Contain("权限验证失败"));
                // The created service's name comes back in info and is the entity name DestroySite
                // takes.
                JObject created = Get("OMManage/CreateSite?userID=96704&server=127.0.0.1");
                Assert.That(Code(created), Is.EqualTo("0000"), created.ToString());
                string service = (string)created["info"];
                Assert.That(Code(Get("OMManage/DestroySite?userID=96704&entityName=" + service + "&server=127.0.0.1")), Is.EqualTo("0000"));
                // Destroying the same service a second time fails with 服务不存在.
                Assert.That(Code(Get("OMManage/DestroySite?userID=96704&entityName=" + service + "&server=127.0.0.1")), Does.Contain("服务不存在"));
            }
        }

        [Test]
        public void ARegisteredUserGetsTheTemplateUsersRolesAndATakenLoginNameOrASignInItsNameIsRefused()
        {
            User(96706, "pt067tpl", "模板067");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 96702");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (96702, N'巡检员067', 2, '2-96702', 1, 'webgis')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (96706, 96702)");
            // The department the registered users go to.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 96703, N'一般用户', 1, '1-96703', 1 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 名称 = N'一般用户' AND 类型 = 1)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (SELECT 用户ID FROM FLOW_USERS WHERE 工号 = 'pt067new')");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 工号 = 'pt067new'");
            // The role parameter names the template user's login name; the new user gets that
            // user's roles.
            string register = "AddUserSimple?loginName=pt067new&password=" + Q("Abc12345!") + "&userName=" + Q("新用户067") + "&phone=13900067001&wxid=wx067n&role=pt067tpl";
            JObject added = Get(register);
            Assert.That((bool)added["success"], Is.True, added.ToString());
            int user = (int)added["userID"];
            Assert.That(WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = @p0 AND 工号 = 'pt067new'", user), Is.EqualTo("wx067n"));
            // Exactly one membership in the template's group 96702.
            Assert.That(WorkflowData.Scalar("SELECT count(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID = 96702", user), Is.EqualTo(1), "the template user's role");

            // The same login name with another WeChat ID is refused, and the reply carries the
            // WeChat ID already held, wx067n.
            JObject taken = Get(register.Replace("wx067n", "wx067m"));
            Assert.That((bool)taken["success"], Is.False);
            Assert.That((string)taken["message"] + "," + taken["wxid"], Is.EqualTo("登录名称已被占用,wx067n"));
            // The escaped '|' in the login name is refused with 特殊字符.
            Assert.That((string)Get(register.Replace("pt067new", Q("pt067|x")))["message"], Does.Contain("特殊字符"));
        }

        [Test]
        public void AUserRegisteredWithoutATemplateUserGetsTheStations()
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 96704");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (96704, N'站点_门户067', 2, '2-96704', 1, 'webgis')");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 96703, N'一般用户', 1, '1-96703', 1 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 名称 = N'一般用户' AND 类型 = 1)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (SELECT 用户ID FROM FLOW_USERS WHERE 工号 = 'pt067all')");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 工号 = 'pt067all'");
            try
            {
                // pt067none is no user's login name, so no template applies.
                JObject added = Get("AddUserSimple?loginName=pt067all&password=" + Q("Abc12345!") + "&userName=" + Q("无模板067") + "&phone=13900067002&wxid=&role=pt067none");
                Assert.That((bool)added["success"], Is.True, added.ToString());
                // The new user must hold the 站点_门户067 group among its roles.
                Assert.That(WorkflowData.Scalar("SELECT count(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID = 96704", (int)added["userID"]), Is.EqualTo(1), "the station");
            }
            finally
            {
                // Without a template user the new user holds every role, which other fixtures list.
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (SELECT 用户ID FROM FLOW_USERS WHERE 工号 = 'pt067all')");
                WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 工号 = 'pt067all'");
                // Removes the station group and its memberships too, so other fixtures do not meet
                // it.
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 96704");
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 96704");
            }
        }

        [Test]
        public void AWeChatIdIsBoundToOneAccountMovedToAnotherAndSetByLoginName()
        {
            User(96711, "pt067w1", "微信甲067");
            User(96712, "pt067w2", "微信乙067");
            // 200 means the WeChat ID is bound to 96711.
            Assert.That((int)Get("BindWXV2?uid=96711&wxid=wx067v2")["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = 96711"), Is.EqualTo("wx067v2"));
            JObject taken = Get("BindWXV2?uid=96712&wxid=wx067v2");
            // Binding the same ID to another user gives 500 with the ID itself as the message.
            Assert.That((int)taken["ResultCode"] + "," + taken["ResultMessage"], Is.EqualTo("500,wx067v2"), "bound to another account");
            // An empty WeChat ID gives -100.
            Assert.That((int)Get("BindWXV2?uid=96712&wxid=")["ResultCode"], Is.EqualTo(-100));

            Assert.That((int)Get("UnBindAndBindWX?uid=96712&wxid=wx067v2")["ResultCode"], Is.EqualTo(200));
            // Concatenation renders null, DBNull and an empty string alike as nothing, so
            // ",wx067v2" shows that the ID left 96711 and moved to 96712.
            Assert.That(WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = 96711") + "," + WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = 96712"), Is.EqualTo(",wx067v2"));
            Assert.That((int)Get("UnBindAndBindWX?uid=&wxid=wx067v2")["ResultCode"], Is.EqualTo(-100));

            // Sets the WeChat ID through the login name alone; an empty login name gives -100.
            Assert.That((int)Get("UpdateUserWXId?loginName=pt067w1&wxid=wx067u")["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = 96711"), Is.EqualTo("wx067u"));
            Assert.That((int)Get("UpdateUserWXId?loginName=&wxid=wx067u")["ResultCode"], Is.EqualTo(-100));
        }

        [Test]
        public void ASimulatedWeChatScanSignsInTheBoundAccountAndAnUnboundIdIsRefused()
        {
            User(96713, "pt067s", "模拟067");
            WorkflowData.Execute("UPDATE FLOW_USERS SET wxid = 'wx067sim' WHERE 用户ID = 96713");
            // The reply is the empty JSON string.
            Assert.That(Site.Get(Service + "WX/SimulationWXLogin?wxid=wx067sim&state=st067sim"), Is.EqualTo("\"\""));
            // The sign-in is stored in CIV_TEMP_DIC under the state as its key, with the user's ID
            // inside.
            Assert.That(WorkflowData.Scalar("SELECT KEYVALUE FROM CIV_TEMP_DIC WHERE KEYNAME = 'st067sim'") as string, Does.Contain("\"CivUserID\":\"96713\""));
            // An unbound ID is refused with 未绑定账户.
            Assert.That(Site.Get(Service + "WX/SimulationWXLogin?wxid=wx067none&state=st067none"), Does.Contain("未绑定账户"));
        }

        [Test]
        public void TheServiceAccountsMessagesAreRecordedAndPushedToFollowersAndAnUnknownOneStaysPending()
        {
            User(96707, "pt067w", "试用企业067");
            WorkflowData.Execute("UPDATE FLOW_USERS SET wxid = 'o067a' WHERE 用户ID = 96707");
            WorkflowData.Execute("DELETE FROM CIV_门户_消息推送中心表 WHERE 接收人标志 IN ('o067a', 'o067b')");
            WorkflowData.Execute("DELETE FROM CIV_门户_企业信息表 WHERE 企业名称 = N'试用企业067'");
            // A trial enterprise whose trial ends three days from today; its initiator 96707
            // follows the service account as o067a.
            WorkflowData.Execute("INSERT INTO CIV_门户_企业信息表 (企业名称, 认证发起人ID, 试用到期时间) VALUES (N'试用企业067', 96707, @p0)", DateTime.Today.AddDays(3));
            // A pending message for o067b, an ID the tag list does not contain.
            WorkflowData.Execute("INSERT INTO CIV_门户_消息推送中心表 (消息类型, 消息内容JSON串, 消息模板ID, 是否需要推送, 是否已推送, 推送平台, 接收人标志) VALUES (N'企业权限变更通知', '{}', 'T067', 1, 0, N'微信', 'o067b')");
            var apis = new ThirdPartyApis();
            // The tag 研发 lists o067a as its follower.
            apis.Tags["研发"] = new List<string> { "o067a" };
            using (new SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                // Saves the token of the ThirdPartyApis object through the VelroMex service, so
                // the pushes below can use it.
                Site.Get("/VelroMex/ThreePartREST.svc/FWH/SaveToken?msg=" + apis.Token);
                Assert.That(Site.Get(Service + "WHGZH/TestMsgCreate"), Is.EqualTo("\"\""));
                Assert.That(Site.Get(Service + "WHGZH/ProbationEndTipMsg"), Is.EqualTo("\"\""));
                // The two jobs leave eight pending messages for o067a between them.
                Assert.That(WorkflowData.Scalar("SELECT count(*) FROM CIV_门户_消息推送中心表 WHERE 接收人标志 = 'o067a' AND 是否已推送 = 0"), Is.EqualTo(8));

                // The reply lists the failures; o067b fails as "ID:invalid openid" and stays
                // pending.
                string failed = JToken.Parse(Site.Get(Service + "WHGZH/MsgPush")).ToString();
                object pending = WorkflowData.Scalar("SELECT ID FROM CIV_门户_消息推送中心表 WHERE 接收人标志 = 'o067b' AND 是否已推送 = 0");
                Assert.That(failed, Does.Contain(pending + ":invalid openid"));
                // All eight messages for o067a are marked pushed and carry the platform's message
                // ID.
                Assert.That(WorkflowData.Scalar("SELECT count(*) FROM CIV_门户_消息推送中心表 WHERE 接收人标志 = 'o067a' AND 是否已推送 = 1 AND 平台后台消息ID <> ''"), Is.EqualTo(8));
                // The trial reminder is found by its first line, and keyword2 must be the end date
                // formatted yyyy-MM-dd.
                JObject trial = apis.Sent.Select(m => m.Value).Single(m => (string)m["data"]["first"]["value"] == "产品试用即将到期提醒！");
                Assert.That((string)trial["data"]["keyword2"]["value"], Is.EqualTo(DateTime.Today.AddDays(3).ToString("yyyy-MM-dd")));
                Assert.That((string)trial["template_id"], Is.EqualTo("YOUR_TEMPLATE_ID_SITE_NOTICE"));
            }
        }

        [Test]
        public void TheDaysNewCasesArePushedToTheirHandlersWeChatAndWithoutTheServiceAccountsTokenNoneIs()
        {
            const int flowId = 3167;
            const string flow = "门户流程067", node = "派单067";
            User(96720, "pt067p", "推送067");
            WorkflowData.Execute("UPDATE FLOW_USERS SET wxid = 'o067push' WHERE 用户ID = 96720");
            VelroMexTests.DoingFlow(flowId, flow, node);
            // Without the token row, the first push below fails with 获取微信token失败.
            WorkflowData.Execute("DELETE FROM 沃海服务号信息 WHERE APPID = 'YOUR_WX_APPID'");
            var apis = new ThirdPartyApis();
            apis.Tags["工单067"] = new List<string> { "o067push" };
            // The job looks at every event type's doing box: the others (other fixtures', some with no table of their own)
            // are left out of the doing boxes while it runs (是否计入在办), and put back after.
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 是否计入在办 = -3167 WHERE 是否计入在办 = 1 AND 事件名称 <> N'事件3167'");
            try
            {
            using (new SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                string first = VelroMexTests.DoingCase(flowId, flow, node, 96720);
                Assert.That(Site.Get(Service + "WXDoingPush"), Is.EqualTo("\"获取微信token失败\""));
                // The token is saved only after the first case, so the push that follows runs with
                // it.
                WorkflowData.Execute("INSERT INTO 沃海服务号信息 (APPID, TOKEN) VALUES ('YOUR_WX_APPID', @p0)", apis.Token);
                string caseNo = VelroMexTests.DoingCase(flowId, flow, node, 96720);
                Site.Get(Service + "WXDoingPush");
                // Exactly one message goes to o067push: the second case, not the first.
                JObject pushed = apis.Sent.Select(m => m.Value).Single(m => (string)m["touser"] == "o067push");
                Assert.That((string)pushed["data"]["keyword1"]["value"] + "," + pushed["data"]["keyword2"]["value"] + "," + pushed["data"]["keyword4"]["value"],
                    Is.EqualTo(caseNo + ",门户流程067-派单067,派单316移交"), "only the case new since the last look");
                // The link signs the handler in by login name and ends with the case number.
                Assert.That((string)pushed["url"], Does.Contain("loginName=pt067p&").And.EndWith("&caseNo=" + caseNo));
                Assert.That(first, Is.Not.EqualTo(caseNo));
            }
            }
            finally
            {
                // Restores 是否计入在办 to 1 for every event type set aside above.
                WorkflowData.Execute("UPDATE 工单事件配置表 SET 是否计入在办 = 1 WHERE 是否计入在办 = -3167");
            }
        }

        [Test]
        public void AWeChatIdBoundOnTheMainSiteIsSentToTheUsersChildSiteAndAnUnreachableOneFails()
        {
            User(96721, "pt067c", "子站067");
            WorkflowData.Execute("DELETE FROM CIV_门户_用户信息扩展表 WHERE 用户ID = 96721");
            WorkflowData.Execute("DELETE FROM CIV_门户_企业信息表 WHERE 企业名称 = N'子站企业067'");
            WorkflowData.Execute("DELETE FROM CIV_门户_站点资源表 WHERE 站点代码 = 'pt067c'");
            // The child site is marked taken (是否可用 0) and is served at the program's own port.
            WorkflowData.Execute("INSERT INTO CIV_门户_站点资源表 (站点代码, 站点名称, 服务器地址, 服务器端口号, 是否可用) VALUES ('pt067c', N'子站067', '127.0.0.1', '8117', 0)");
            WorkflowData.Execute("INSERT INTO CIV_门户_企业信息表 (企业名称, 站点ID) SELECT N'子站企业067', ID FROM CIV_门户_站点资源表 WHERE 站点代码 = 'pt067c'");
            // The extended user row ties 96721 to the enterprise, and through it to the child
            // site.
            WorkflowData.Execute("INSERT INTO CIV_门户_用户信息扩展表 (用户ID, 名称, 所属企业ID, 登陆时间) SELECT 96721, N'子站067', ID, @p0 FROM CIV_门户_企业信息表 WHERE 企业名称 = N'子站企业067'", DateTime.Now);
            // The child site here is the program itself (its UpdateUserWXId, at the path the code spells /Cityinterface/.../Portal.svc).
            JObject bound = Get("BindWXV2?uid=96721&wxid=wx067c");
            Assert.That((int)bound["ResultCode"], Is.EqualTo(200), bound.ToString());
            Assert.That(WorkflowData.Scalar("SELECT wxid FROM FLOW_USERS WHERE 用户ID = 96721"), Is.EqualTo("wx067c"));

            // A new phone is the login name on both sites (the child site's UpdateSonUserBaseInfo).
            JObject updated = Get("UpdateUserBaseInfo?userID=96721&name=&tel=pt067c2&password=&wxid=&site=");
            Assert.That((int)updated["ResultCode"], Is.EqualTo(200), updated.ToString());
            // The new phone becomes the login name, and the row found under it holds it as PHONE
            // too.
            Assert.That(WorkflowData.Scalar("SELECT PHONE FROM FLOW_USERS WHERE 工号 = 'pt067c2'"), Is.EqualTo("pt067c2"));

            // The child site moves to a port where it cannot be reached, so the rebind fails with
            // -100.
            WorkflowData.Execute("UPDATE CIV_门户_站点资源表 SET 服务器端口号 = '8199' WHERE 站点代码 = 'pt067c'");
            Assert.That((int)Get("UnBindAndBindWX?uid=96721&wxid=wx067c")["ResultCode"], Is.EqualTo(-100));
        }

        [Test]
        public void AnEnterprisesAdministrationPassesToAnotherMemberAndAnUnknownOneIsRefused()
        {
            WorkflowData.Execute("DELETE FROM CIV_门户_用户信息扩展表 WHERE 用户ID IN (96722, 96723)");
            // 96723 belongs to two enterprises; only 96790 has an administrator, 96722.
            WorkflowData.Execute("INSERT INTO CIV_门户_用户信息扩展表 (用户ID, 所属企业ID, 是否为管理员) VALUES (96722, 96790, 1), (96723, 96790, 0), (96723, 96791, 0)");
            // With no ouID given, the enterprise is taken from the old administrator's rows.
            Assert.That((int)Get("TransferTeam?oldUserID=96722&newUserID=96723&ouID=")["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT 用户ID FROM CIV_门户_用户信息扩展表 WHERE 所属企业ID = 96790 AND 是否为管理员 = 1"), Is.EqualTo(96723));
            // 96723 stays a plain member in the other enterprise.
            Assert.That(WorkflowData.Scalar("SELECT 是否为管理员 FROM CIV_门户_用户信息扩展表 WHERE 用户ID = 96723 AND 所属企业ID = 96791"), Is.EqualTo(0), "only in that enterprise");
            // Without the enterprise, an old administrator of none is not looked up.
            Assert.That((int)Site.Send("GET", Service + "TransferTeam?oldUserID=96724&newUserID=96723&ouID=").StatusCode, Is.GreaterThanOrEqualTo(400));
        }
    }
}
