/*
 * Drives the services endpoint over HTTP against rows that are rebuilt before every test, and
 * checks the JSON answers. Get and Post wrap the Site helpers: Get appends name/value pairs as a
 * query string, Post sends a body, and both parse the reply into a JToken that Error reads for an
 * error message. UsersAndWebsite runs before each test. It first deletes every row in the 97xx and
 * svc ranges and then inserts two users, three groups, a map config, a website, menus and grants,
 * so each test starts from the same rows whatever earlier tests changed. SignIn wraps the token
 * call that most tests start from.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 074_CityServerServices (rest/services.svc): the platform's sign-in, users, websites and map solutions. The user
    /// svc.a (9701, password pw-a) is of the department 服务测试所 (9702), the role 巡检岗 (9701, code 2-9701) and the station
    /// 东站 (role 站点_东站, 9703); svc.b (9702, password pw-b) has no role. The website svcweb has the menus 巡检 (9701)
    /// and its child 计划 (9702), granted to 巡检岗, and 报表 (9703), granted to none; the pc's map component 比例尺 (9704)
    /// is granted to 巡检岗.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ServicesTests
    {
        /// <summary>
        /// Every call below is made relative to this prefix, which is itself relative to Site.Root.
        /// </summary>
        private const string Service = "/rest/services.svc/";
        /// <summary>
        /// UserA belongs to every group and role, and UserB to none; the menu and role checks
        /// depend on that difference.
        /// </summary>
        private const int UserA = 9701, UserB = 9702;

        /// <summary>
        /// The query array is read as name, value, name, value, so it must hold an even count. Only
        /// values are escaped. For example, Get("x", "a", "1", "b", "q r") builds
        /// x?a=1&amp;b=q%20r.
        /// </summary>
        private static JToken Get(string path, params string[] query)
        {
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            // The reply must be JSON because JToken.Parse throws on anything else. Endpoints that
            // answer JSONP, a bare string or binary data are therefore read through Site directly.
            return JToken.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// The JSON body is sent labelled text/plain; the one form-encoded sign-in calls Site.Post
        /// itself with its own content type.
        /// </summary>
        private static JToken Post(string path, string json)
        {
            return JToken.Parse(Site.Post(Service + path, json, "text/plain"));
        }

        /// <summary>
        /// Returns error.message, or null when the answer has no error object; the ?. stops a
        /// success answer from throwing, so a wrong outcome shows up as a failed equality on null.
        /// </summary>
        private static string Error(JToken answer)
        {
            return (string)answer["error"]?["message"];
        }

        /// <summary>
        /// The deletes come before the inserts, so rows left by an earlier or failed test never
        /// collide with the fixed ids inserted below.
        /// </summary>
        [SetUp]
        public void UsersAndWebsite()
        {
            // Role links are removed first, ahead of the users and groups they name.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", UserA, UserB);
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", UserA, UserB);
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (9701, 9702, 9703)");
            Execute("DELETE FROM SYSMENUTREE WHERE NODEID IN (9701, 9702, 9703, 9704)");
            Execute("DELETE FROM SYSPURVIEW WHERE RESID IN (9701, 9702, 9703, 9704)");
            // Clears every website and map config whose name starts with svc, including those the
            // website and map-solution tests add.
            Execute("DELETE FROM CIV_WEBSITES WHERE Client LIKE 'svc%'");
            Execute("DELETE FROM CIV_MAPCONFIGS WHERE Title LIKE 'svc%'");
            // Sign-in records of the svc. logins are cleared, so each test starts with no sign-in
            // history; the wrong-password test expects its try count to read 1, then 2.
            Execute("DELETE FROM 用户登录记录表 WHERE 用户登录名 LIKE 'svc.%'");
            // Only UserA gets a phone number, and getUserInfo must return it.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, PHONE) VALUES (@p0, N'服务甲', 'svc.a', 'pw-a', '13900000001')", UserA);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD) VALUES (@p0, N'服务乙', 'svc.b', 'pw-b')", UserB);
            // Type 2 groups come back as roles and the type 1 group as the department, as the
            // user-info test reads them. Roles are granted by their 编码, not by their id.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (9701, N'巡检岗', 2, '2-9701')");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (9702, N'服务测试所', 1, '1-9702')");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (9703, N'站点_东站', 2, '2-9703')");
            // UserA joins all three groups. svc.b joins none, so it has no menus and is refused
            // unless skipMenuTest is set.
            foreach (int group in new[] { 9701, 9702, 9703 })
                Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", UserA, group);
            // 关联用户 wraps user ids in commas, as ,9701,. The lookup by userID finds this row for
            // 9701 but none for 970, so the match is on the whole id.
            Execute("INSERT INTO CIV_MAPCONFIGS (Title, ConfigJSON, MapServerName, 关联用户) VALUES ('svcmap', '{\"type\":\"2d\"}', 'urban', ',9701,')");
            // INSERT ... SELECT takes the map config's generated ID, so this line must run after
            // the map insert.
            Execute("INSERT INTO CIV_WEBSITES (Client, Title, Logo, Homepage, MapConfigID) SELECT 'svcweb', N'巡检系统', 'logo.png', 'index.html', ID FROM CIV_MAPCONFIGS WHERE Title = 'svcmap'");
            // ORDERID reuses @p0, so menus sort by node id. PARENTID -1 marks a top menu of the
            // website named in VISIBLE. -2 marks a map component, and its VISIBLE gives the client
            // value that MapComponentinfo is asked with.
            string menu = "INSERT INTO SYSMENUTREE (NODEID, NODENAME, PARENTID, PAGEURL, VISIBLE, ORDERID, CONFIG) VALUES (@p0, @p1, @p2, @p3, @p4, @p0, @p5)";
            Execute(menu, 9701, "巡检", -1, "patrol", "svcweb", "");
            // Only the child menu carries a config; menuconfig reads it back by its url.
            Execute(menu, 9702, "计划", 9701, "patrol/plan", "svcweb", "{\"size\":10}");
            Execute(menu, 9703, "报表", -1, "report", "svcweb", "");
            // The answer gives this url as widgets/scale, without the href: prefix.
            Execute(menu, 9704, "比例尺", -2, "href:widgets/scale", "1", "");
            // Grants go to the role code 2-9701. 报表 (9703) gets none, so it appears only when
            // every menu is asked for.
            foreach (int node in new[] { 9701, 9702, 9704 })
                Execute("INSERT INTO SYSPURVIEW (RESID, ROLECODE) VALUES (@p0, '2-9701')", node);
        }

        /// <summary>
        /// Empty callback and skipMenuTest are still sent as empty parameters. The whole answer is
        /// used as the failure message; while the user stays signed in, the same token comes back.
        /// </summary>
        private static string SignIn(string user = "svc.a", string password = "pw-a")
        {
            JToken answer = Get("generateToken", "username", user, "password", password, "client", "svcweb", "referer", "pc", "ip", "10.1.1.1", "expiration", "60", "callback", "", "skipMenuTest", "");
            Assert.That((bool?)answer["success"], Is.True, answer.ToString());
            return (string)answer["token"];
        }

        [Test]
        public void AUserSignsInWithTheClientsMenusAndTheSignInIsKeptAndAWrongPasswordOrAUserWithoutMenusIsRefused()
        {
            string token = SignIn();
            // A token has 32 characters, and a second sign-in returns the existing token instead
            // of issuing a new one.
            Assert.That(token, Has.Length.EqualTo(32));
            Assert.That(SignIn(), Is.EqualTo(token));
            // The login record keeps the client, referer and ip given at sign-in.
            JToken login = Get("GetUserLoginInfo", "token", token);
            Assert.That((string)login["client"] + "|" + (string)login["referer"] + "|" + (string)login["ip"], Is.EqualTo("svcweb|pc|10.1.1.1"));

            // NeedTryTime counts failed tries since setup cleared the records: 1 after the first
            // wrong password, 2 after the second.
            JToken wrong = Get("generateToken", "username", "svc.a", "password", "x", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "");
            Assert.That((bool)wrong["success"], Is.False);
            Assert.That((int)wrong["NeedTryTime"], Is.EqualTo(1));
            Assert.That((int)Get("generateToken", "username", "svc.a", "password", "y", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "")["NeedTryTime"], Is.EqualTo(2));
            // svc.b's password is right, but no role of it is granted a menu on svcweb, so it is
            // refused; skipMenuTest=true lets the same sign-in through.
            Assert.That(Error(Get("generateToken", "username", "svc.b", "password", "pw-b", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "")), Is.EqualTo("没有访问系统svcweb的权限"));
            Assert.That((bool)Get("generateToken", "username", "svc.b", "password", "pw-b", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "true")["success"], Is.True);
            // With a callback the answer is JSONP, cb({...}), which is why it is read as text
            // instead of parsed.
            Assert.That(Site.Get(Service + "generateToken?username=svc.a&password=pw-a&client=svcweb&referer=&ip=&expiration=&callback=cb&skipMenuTest="), Does.StartWith("cb({\"success\":true"));
            // The _XD form, the form-encoded POST and the JSON body to getUserInfo all reach the
            // same signed-in user and token.
            Assert.That((string)Get("GenerateToken_XD", "username", "svc.a", "password", "pw-a", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "", "key", "jump")["token"], Is.EqualTo(token));
            Assert.That((string)JToken.Parse(Site.Post(Service + "generateToken", "username=svc.a&password=pw-a&client=svcweb", "application/x-www-form-urlencoded"))["token"], Is.EqualTo(token));
            Assert.That((string)Post("getUserInfo", "{\"token\":\"" + token + "\"}")["loginName"], Is.EqualTo("svc.a"));
        }

        [Test]
        public void TheSignedInUsersInfoAndRolesAreReadAndAnExpiredTokenIsRefused()
        {
            string token = SignIn();
            JToken user = Get("getUserInfo", "token", token);
            Assert.That((string)user["loginName"] + "|" + (string)user["fullName"] + "|" + (string)user["Phone"], Is.EqualTo("svc.a|服务甲|13900000001"));
            Assert.That((string)user["depart"]["name"], Is.EqualTo("服务测试所"));
            // Roles list only the type 2 groups, in id order; the type 1 group is returned under
            // depart instead.
            Assert.That(user["roles"].Select(r => (string)r["name"]), Is.EqualTo(new[] { "巡检岗", "站点_东站" }));
            // svc.b holds no roles. With an empty userNo the roles are those of the token's user,
            // as the codes 2-9701 and 2-9703 show.
            Assert.That(Get("GetUserRole", "token", token, "userNo", "svc.b").Count(), Is.EqualTo(0));
            Assert.That(Get("GetUserRole", "token", token, "userNo", "").Select(r => (string)r["code"]), Is.EqualTo(new[] { "2-9701", "2-9703" }));

            // After tokenexpiration is overwritten with 1, the same token is refused.
            Execute("UPDATE FLOW_USERS SET tokenexpiration = 1 WHERE 用户ID = @p0", UserA);
            Assert.That(Error(Get("getUserInfo", "token", token)), Is.EqualTo("登录已失效，请重新登录"));
        }

        [Test]
        public void EncryptedSignInsTakeTheirValuesAsSentWhileTheServerHasNoKeyPair()
        {
            // The private key (048's EncryptHelper.rsaStr) is a placeholder: texts of up to 15 characters pass as they are.
            Assert.That((bool)Get("GenerateTokenRSA", "username", "svc.a", "password", "pw-a", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "", "keyID", "k1", "rsaUser", "1")["success"], Is.True);
            // The sign-in from outside takes its values as a JSON object.
            Assert.That((bool)JToken.Parse(Site.Post(Service + "GenerateTokenRSAEncrypt", "{\"name\":\"svc.a\",\"code\":\"pw-a\",\"keyID\":\"k2\",\"client\":\"svcweb\"}"))["success"], Is.True);
            // A wrong code fails just as a wrong password does in the plain sign-in.
            Assert.That((bool)JToken.Parse(Site.Post(Service + "GenerateTokenRSAEncrypt", "{\"name\":\"svc.a\",\"code\":\"bad\",\"keyID\":\"k2\",\"client\":\"svcweb\"}"))["success"], Is.False);
            Assert.That(Error(Get("GenerateRSAKey")), Is.Not.Empty);
            // The answer is a bare 0, so it is compared as text rather than parsed.
            Assert.That(Site.Get(Service + "ClearRSAKeys?max=0"), Is.EqualTo("0"));
        }

        [Test]
        public void TokensAreGivenWithoutAPasswordToTheSystemsThatSignedTheUserInAndAThirdPartysCodeServesOnce()
        {
            // GenerateTokenQuick signs in by login name alone and gives svc.b a token despite its
            // lack of menus. An unknown name is refused with that name in the message.
            string quick = (string)Get("GenerateTokenQuick", "loginName", "svc.b")["token"];
            Assert.That((string)Get("getUserInfo", "token", quick)["loginName"], Is.EqualTo("svc.b"));
            Assert.That(Error(Get("GenerateTokenQuick", "loginName", "svc.none")), Is.EqualTo("用户不存在：svc.none"));
            // GeneratSubToken gives svc.b the same token as the quick sign-in. For a named
            // connection that does not exist, the _GL form reports it in message, not in error.
            Assert.That((string)Get("GeneratSubToken", "userName", "svc.b", "dbConnectionName", "")["token"], Is.EqualTo(quick));
            Assert.That((string)Get("GeneratSubToken_GL", "userName", "svc.b", "dbConnectionName", "nosuch")["message"], Is.EqualTo("连接不存在：nosuch"));
            Assert.That((bool)Get("GenerateToken_HGY", "username", "svc.a", "client", "svcweb", "referer", "", "ip", "", "expiration", "", "callback", "", "skipMenuTest", "")["success"], Is.True);
            Assert.That((bool)Get("Login", "account", "svc.b")["success"], Is.True);

            // A third-party code can be exchanged only once: the first GetToken gives svc.a's
            // token, and the second is refused.
            string code = (string)Get("GetAuthorityCodeForThirdParty", "userName", "svc.a")["code"];
            Assert.That((string)Get("getUserInfo", "token", (string)Get("GetToken", "code", code)["token"])["loginName"], Is.EqualTo("svc.a"));
            Assert.That(Error(Get("GetToken", "code", code)), Is.EqualTo("授权码无效或已过期"));
        }

        [Test]
        public void APasswordIsChangedWithTheOldOneAndTheStrengthIsKeptWithinItsRange()
        {
            string token = SignIn();
            Assert.That(Error(Get("changePassword", "token", token, "password", "x", "newPassword", "pw-new")), Is.EqualTo("原密码错误"));
            Assert.That((bool)Get("changePassword", "token", token, "password", "pw-a", "newPassword", "pw-new")["success"], Is.True);
            // The token outlives the password change: signing in with the new password returns the
            // same token.
            Assert.That(SignIn("svc.a", "pw-new"), Is.EqualTo(token));
            // The encrypted form: values of up to 15 characters pass as sent (no key pair, as above).
            Assert.That((bool)Get("changePasswordRSA", "token", token, "password", "pw-new", "newPassword", "pw-rsa", "keyID", "k3")["success"], Is.True);
            Assert.That(SignIn("svc.a", "pw-rsa"), Is.EqualTo(token));
            // After the RSA change pw-new is no longer current, so the JSON-body form refuses it
            // as a wrong old password.
            Assert.That(Error(Post("changePassword", "{\"token\":\"" + token + "\",\"password\":\"pw-new\",\"newPassword\":\"pw-x\"}")), Is.EqualTo("原密码错误"));

            // Strength 5 is stored and read back as the string 5; 12 is refused with status fail
            // instead of an error object.
            Assert.That((string)Get("SetPwdSafety", "token", token, "safety", "5")["status"], Is.EqualTo("success"));
            Assert.That((string)Get("getUserInfo", "token", token)["pwdSafety"], Is.EqualTo("5"));
            Assert.That((string)Get("SetPwdSafety", "token", token, "safety", "12")["status"], Is.EqualTo("fail"));
        }

        [Test]
        public void TheUsersOfADepartmentAreListedByStationAndTheSystemsAUserMayEnter()
        {
            // An empty station lists the whole department. 东站 matches svc.a through its 站点_东站
            // role, and 西站 matches no one.
            Assert.That(Get("getUserInfoByGroupName", "groupName", "服务测试所", "station", "").Select(u => (string)u["loginName"]), Is.EqualTo(new[] { "svc.a" }));
            Assert.That(Get("getUserInfoByGroupName", "groupName", "服务测试所", "station", "东站").Select(u => (string)u["loginName"]), Is.EqualTo(new[] { "svc.a" }));
            Assert.That(Get("getUserInfoByGroupName", "groupName", "服务测试所", "station", "西站").Count(), Is.EqualTo(0));
            Assert.That(Post("getUserInfoByGroupName", "{\"groupName\":\"服务测试所\",\"station\":\"东站\"}").Select(u => (string)u["loginName"]), Is.EqualTo(new[] { "svc.a" }));

            // A website is listed by title and homepage for a user who has a granted menu there;
            // svc.b gets an empty list.
            Assert.That(Get("GetUserSystemList", "loginName", "svc.a", "callback", "").Select(s => (string)s["name"] + ":" + (string)s["url"]), Does.Contain("巡检系统:index.html"));
            Assert.That(Get("GetUserSystemList", "loginName", "svc.b", "callback", "").Count(), Is.EqualTo(0));
        }

        [Test]
        public void AWebsitesSettingsMapMenusAndComponentsFollowTheUsersRolesAndAnUnknownWebsiteIsRefused()
        {
            string token = SignIn();
            // The answer is an array holding one site, and its map settings come from the map
            // config the website points at.
            JToken site = Get("GetWebSiteConfig", "client", "svcweb", "token", token, "isShowAllMenu", "")[0];
            Assert.That((string)site["title"] + "|" + (string)site["map"]["title"] + "|" + (string)site["map"]["mapServerName"], Is.EqualTo("巡检系统|svcmap|urban"));
            // Menus are nested: 巡检 carries its child 计划, and 报表 is missing because no role of
            // svc.a is granted it.
            Assert.That(site["menus"].Select(m => (string)m["label"] + ":" + string.Join(",", m["children"].Select(c => (string)c["label"]))), Is.EqualTo(new[] { "巡检:计划" }));
            // isShowAllMenu=true lists every top menu even without a token.
            Assert.That(Get("GetWebSiteConfig", "client", "svcweb", "token", "", "isShowAllMenu", "true")[0]["menus"].Select(m => (string)m["label"]), Is.EqualTo(new[] { "巡检", "报表" }));
            Assert.That(Error(Get("GetWebSiteConfig", "client", "svcnone", "token", token, "isShowAllMenu", "")), Is.EqualTo("系统不存在：svcnone"));
            // configJSON comes back as the stored text, not as a parsed object.
            Assert.That((string)Get("GetConfig", "client", "svcweb")["map"]["configJSON"], Is.EqualTo("{\"type\":\"2d\"}"));

            // menuinfo lists only the granted top-level menus.
            Assert.That(Get("menuinfo", "client", "svcweb", "token", token).Select(m => (string)m["label"]), Is.EqualTo(new[] { "巡检" }));
            JToken component = Get("MapComponentinfo", "client", "1", "token", token).Single();
            Assert.That((string)component["label"] + ":" + (string)component["url"], Is.EqualTo("比例尺:widgets/scale"));
            Assert.That(Get("MapComponentinfo", "client", "2", "token", token).Count(), Is.EqualTo(0));
            // menuconfig answers the config as a JSON string, so the text arrives quoted with its
            // own quotes escaped; a menu without a config gives an empty JSON string.
            Assert.That(Site.Get(Service + "menuconfig?client=svcweb&url=patrol%2Fplan&id="), Is.EqualTo("\"{\\\"size\\\":10}\""));
            Assert.That(Site.Get(Service + "menuconfig?client=svcweb&url=&id=9701"), Is.EqualTo("\"\""));
        }

        [Test]
        public void WebsitesAreAddedChangedAndDeletedAndATakenClientIsRefused()
        {
            JToken added = Post("SystemConfig/add", "{\"client\":\"svcnew\",\"title\":\"新系统\",\"homepage\":\"a.html\"}");
            int id = (int)added["id"];
            // client is unique: a second add with svcnew is refused.
            Assert.That(Error(Post("SystemConfig/add", "{\"client\":\"svcnew\"}")), Is.EqualTo("系统已存在：svcnew"));
            Assert.That((string)Get("SystemConfig", "client", "svcnew")["homepage"], Is.EqualTo("a.html"));
            Assert.That((bool)Post("SystemConfig/modify", "{\"id\":" + id + ",\"client\":\"svcnew\",\"title\":\"改名\"}")["success"], Is.True);
            Assert.That(Get("SystemConfigs").Select(s => (string)s["client"] + ":" + (string)s["title"]), Does.Contain("svcnew:改名"));
            // A site cannot be changed to a client that another site already holds.
            Assert.That(Error(Post("SystemConfig/modify", "{\"id\":" + id + ",\"client\":\"svcweb\"}")), Is.EqualTo("系统标识为空或已被使用：svcweb"));
            Assert.That((bool)Get("SystemConfig/delete", "id", id.ToString())["success"], Is.True);
            // Deleting the same id a second time reports it as missing.
            Assert.That(Error(Get("SystemConfig/delete", "id", id.ToString())), Is.EqualTo("系统配置不存在：" + id));
        }

        [Test]
        public void MapSolutionsAreFoundByIdOrUserAddedChangedDeletedAndImported()
        {
            // A map solution is found by a user id listed in its glUserList.
            Assert.That(Get("mapsolution", "id", "", "userID", UserA.ToString()).Select(m => (string)m["title"]), Is.EqualTo(new[] { "svcmap" }));
            Assert.That(Get("mapsolution", "id", "", "userID", "970").Count(), Is.EqualTo(0));
            int id = (int)Post("mapsolution/add", "{\"title\":\"svc新方案\",\"configJSON\":\"{}\",\"glUserList\":\",9702,\"}")["id"];
            Assert.That((string)Get("mapsolution", "id", id.ToString(), "userID", "")[0]["glUserList"], Is.EqualTo(",9702,"));
            Assert.That(Error(Post("mapsolution/add", "{\"configJSON\":\"{}\"}")), Is.EqualTo("地图方案名称不能为空"));
            Assert.That((bool)Post("mapsolution/modify", "{\"id\":" + id + ",\"title\":\"svc改名\",\"mapServerName\":\"urban\"}")["success"], Is.True);
            Assert.That((string)Get("mapsolution", "id", id.ToString(), "userID", "")[0]["title"], Is.EqualTo("svc改名"));
            Assert.That((bool)Get("mapsolution/delete", "id", id.ToString())["success"], Is.True);
            Assert.That(Error(Get("mapsolution/delete", "id", id.ToString())), Is.EqualTo("地图方案不存在：" + id));

            // The body becomes a new map config, and its id comes back as a bare JSON value that
            // is turned into text for the id parameter.
            string imported = JToken.Parse(Site.Post(Service + "mapConfigExport", "{\"type\":\"3d\",\"mapServerName\":\"svcimport\"}", "text/plain")).ToString();
            Assert.That((string)Get("mapsolution", "id", imported, "userID", "")[0]["mapServerName"], Is.EqualTo("svcimport"));
            Execute("DELETE FROM CIV_MAPCONFIGS WHERE MapServerName = 'svcimport'");
            // A JSON array is refused as a map config.
            Assert.That(Site.Post(Service + "mapConfigExport", "[1,2]", "text/plain"), Does.Contain("地图配置格式错误"));
        }

        [Test]
        public void CaptchasAreDrawnIntoFilesAndQrCodesForAnAddress()
        {
            // Captcha files are written to this folder two levels above the test directory. The
            // folder is deleted in finally whatever the outcome.
            string folder = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "Captcha");
            // GetCaptcha answers the file name as a bare JSON string, while RefreshCode answers it
            // in fileName and must give a different file.
            string name = JToken.Parse(Site.Get(Service + "GetCaptcha")).ToString();
            string other = (string)Get("RefreshCode")["fileName"];
            try
            {
                // The first three bytes of the file must be the GIF signature.
                Assert.That(File.ReadAllBytes(Path.Combine(folder, name)).Take(3), Is.EqualTo(new[] { (byte)'G', (byte)'I', (byte)'F' }));
                Assert.That(File.Exists(Path.Combine(folder, other)) && other != name, Is.True);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            byte[] qr = Site.GetBytes(Service + "GetCode?source=&target=" + Uri.EscapeDataString("http://gis.example/a") + "&pwd=");
            // A PNG file has one byte before the letters P, N and G, so the check skips that byte.
            Assert.That(qr.Skip(1).Take(3), Is.EqualTo(new[] { (byte)'P', (byte)'N', (byte)'G' }));
            Assert.That(Error(Get("GetCode", "source", "", "target", "", "pwd", "")), Is.EqualTo("目标地址不能为空"));
        }

        [Test]
        public void TheServicesAreCheckedAsTheDictionaryListsThemAndTheConfigurationIsReloaded()
        {
            Assert.That((string)Get("Test")["message"], Is.EqualTo("CityServer.Services"));
            Assert.That(Site.Get(Service + "TestEmpty"), Is.Empty);
            GisMaps.Put("urban");
            // A .civs file in this folder adds a map service named after the file, once the
            // configuration is reloaded.
            string civs = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "MapServers", "svcreload.civs");
            try
            {
                // The 服务监测 node groups what test/connect checks: k9mapServerNames names map
                // services and k10url a server that must answer.
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (9701, -1, N'服务监测', '')");
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9702, 9701, 'k9mapServerNames', 'urban', 1)");
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9703, 9701, 'k10url', 'http://127.0.0.1:8120/k10/rest', 2)");
                // The k10 server: any web server that answers (the outside web APIs' stand-in); once it stops, the check fails.
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/"))
                    Assert.That(Site.Get(Service + "test/connect?key=" + Uri.EscapeDataString("服务监测")), Is.EqualTo("\"true\""));
                // Once the server has stopped, the same check answers false.
                Assert.That(Site.Get(Service + "test/connect?key=" + Uri.EscapeDataString("服务监测")), Is.EqualTo("\"false\""));
                // With a map service name that does not exist, the check fails even while the
                // server answers.
                Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = 'nomap' WHERE NODEID = 9702");
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/"))
                    Assert.That(Site.Get(Service + "test/connect?key=" + Uri.EscapeDataString("服务监测")), Is.EqualTo("\"false\""));

                // The new file copies urban.civs, so after the reload the new service lists the
                // same layer.
                File.WriteAllText(civs, File.ReadAllText(Path.Combine(Path.GetDirectoryName(civs), "urban.civs")));
                // Before the reload the new service is unknown; only after ReLoadAllConfig does it
                // answer.
                Assert.That(Site.Get("/rest/services/wmsserver.svc/svcreload?service=WMS&request=GetCapabilities"), Does.Contain("数据服务不存在"));
                Assert.That((bool)Get("ReLoadAllConfig")["success"], Is.True);
                Assert.That(Site.Get("/rest/services/wmsserver.svc/svcreload?service=WMS&request=GetCapabilities"), Does.Contain("<Name>给水管线</Name>"));
            }
            finally
            {
                // The dictionary rows and the file are removed and the configuration is reloaded
                // again, so later tests never see svcreload.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (9701, 9702, 9703)");
                File.Delete(civs);
                Get("ReLoadAllConfig");
            }
        }
    }
}
