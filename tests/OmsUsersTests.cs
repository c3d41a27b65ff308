/*
 * Drives the OMS service over HTTP and checks its replies against the database. The helpers
 * prepend the service path, parse every reply as JSON, and create departments and users that the
 * Excel fixture reuses through a static import. Each test makes its own departments and users with
 * GUID-suffixed names. Rows written straight into tables use fixed 962xx IDs that are deleted
 * beforehand or in a finally block, so tests can run in any order against a shared database.
 * Department 1 must exist before any department is added; EnsureTopOU guarantees it and AddOU
 * calls it again.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service at rest/services/OMS.svc: the console's login and version (L_) and its
    /// departments and users (U_), on FLOW_GROUPS, FLOW_USERS and FLOW_USER_ROLE.
    /// </summary>
    [TestFixture]
    public class OmsUsersTests
    {
        /// <summary>
        /// Operation names, with their query strings, are appended straight after the trailing
        /// slash; the constant is public so the Excel fixture builds the same URLs.
        /// </summary>
        public const string Service = "/rest/services/OMS.svc/";

        /// <summary>Department 1 is the top one, which new departments go under; it comes first.</summary>
        [OneTimeSetUp]
        public void TopDepartment()
        {
            EnsureTopOU();
        }

        /// <summary>
        /// A reply that isn't JSON throws in JToken.Parse and so fails the calling test.
        /// </summary>
        public static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + operation));
        }

        /// <summary>
        /// The body is sent as text/plain; tests put either JSON or form-style key=value pairs in
        /// it, and the L_GetCheckUser and U_EditUserSource calls show the service reading the form
        /// style too.
        /// </summary>
        public static JToken Post(string operation, string body)
        {
            return JToken.Parse(Site.Post(Service + operation, body, "text/plain"));
        }

        /// <summary>
        /// Needed for Chinese names and for reserved characters, which would otherwise break the
        /// query string.
        /// </summary>
        public static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>The top department (ID 1, code 1) that new departments go under.</summary>
        public static void EnsureTopOU()
        {
            // NOT EXISTS makes repeated calls, from both fixtures and from every AddOU, leave
            // exactly one row with ID 1; its code '1' heads every department code, as the
            // 1-top-sub codes checked below show.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 1, N'全部', 1, '1', 0 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 机构ID = 1)");
        }

        /// <summary>A new department under the top one; its ID.</summary>
        public static string AddOU(string name)
        {
            EnsureTopOU();
            // pid=-1 places the department under department 1; a name already in use is refused,
            // so callers pass unique names, and the service's own message is shown if the
            // assertion fails.
            JToken added = Get("U_AddOU?pid=-1&OUName=" + Q(name) + "&description=d&comment=c");
            Assert.That((bool)added["success"], Is.True, (string)added["message"]);
            return (string)added["OUID"];
        }

        /// <summary>A new user of the department; its ID.</summary>
        public static string AddUser(string ou, string loginName, string userName, string password = "pw")
        {
            // Every user gets phone 138 and the same email, which later list and export checks
            // rely on; the optional fields are sent empty.
            JToken added = Get("U_AddUser?OUID=" + ou + "&loginName=" + Q(loginName) + "&password=" + Q(password) + "&userName=" + Q(userName) + "&phone=138&email=a%40b.c&ddid=&wxid=&mark=&userImage=");
            Assert.That((bool)added["success"], Is.True, (string)added["message"]);
            return (string)added["userID"];
        }

        private static string Unique(string prefix)
        {
            // Eight hex characters of a fresh GUID keep names apart across runs on one database.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Test]
        public void TheConsolesVersionAndItsUpdateFlag()
        {
            // Both version calls report 124; the update flag comes back in message as the string
            // false for that version and true for an older one such as 120.
            Assert.That((string)Get("L_GetOMSConfig")["message"], Is.EqualTo("124"));
            Assert.That((string)Get("U_GetVersion")["message"], Is.EqualTo("124"));
            Assert.That((string)Get("L_GetUpdateFlag?_version=124")["message"], Is.EqualTo("false"));
            Assert.That((string)Get("L_GetUpdateFlag?_version=120")["message"], Is.EqualTo("true"));
        }

        [Test]
        public void TheConsoleLogsInItsAdministratorAndUsersWithTheOmsRole()
        {
            JToken admin = Get("L_GetCheckUser?loginName=admin&password=admin&keyID=k");
            Assert.That((bool)admin["success"], Is.True);
            Assert.That((bool)Get("L_GetCheckUser?loginName=admin&password=wrong&keyID=k")["success"], Is.False);

            string ou = AddOU(Unique("运维部"));
            string login = Unique("om");
            string user = AddUser(ou, login, "运维员", "secret");
            // Without the OMS login role the user is refused; with it, let in.
            Assert.That((string)Post("L_GetCheckUser", "loginName=" + login + "&password=secret&keyID=k")["message"], Is.EqualTo("用户名或密码错误"));
            // The login role is looked up by name among groups of type 2; linking it to the user
            // in FLOW_USER_ROLE is what lets the next check pass.
            string role = Convert.ToString(WorkflowData.Scalar("SELECT 机构ID FROM FLOW_GROUPS WHERE 名称 = N'运维管理登录权限' AND 类型 = 2"));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, role);
            Assert.That((bool)Post("L_GetCheckUser", "loginName=" + login + "&password=secret&keyID=k")["success"], Is.True);

            // L_CheckRight accepts the same credentials with an empty token, and a wrong password
            // gets the same message as a refused login.
            Assert.That((bool)Get("L_CheckRight?userName=" + login + "&password=secret&token=&keyID=k")["success"], Is.True);
            Assert.That((string)Get("L_CheckRight?userName=" + login + "&password=bad&token=&keyID=k")["message"], Is.EqualTo("用户名或密码错误"));
            Assert.That((bool)Get("L_RemoveCookie?loginName=" + login)["success"], Is.True);
        }

        [Test]
        public void TheConsoleIsUpdatedFromAnUploadedPackage()
        {
            // Two levels above the test output directory is where the service is expected to find
            // the console folder named by omsName and to write its update records under CityTemp.
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            string console = Path.Combine(root, "OMSConsoleTest");
            string package = Path.Combine(Path.GetTempPath(), Unique("oms") + ".zip");
            Directory.CreateDirectory(Path.Combine(console, "Config"));
            // version.txt starts at the sourceEdition passed below, and the config holds old so
            // that its overwrite can be seen.
            File.WriteAllText(Path.Combine(console, "Config", "version.txt"), "1.5");
            File.WriteAllText(Path.Combine(console, "OMS.exe.config"), "old");
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
            {
                // One entry replaces an existing file and the other sits in a Resource folder that
                // doesn't exist yet, so extraction must create it.
                using (var writer = new StreamWriter(zip.CreateEntry("OMS.exe.config").Open())) writer.Write("new");
                using (var writer = new StreamWriter(zip.CreateEntry("Resource/skin.css").Open())) writer.Write("css");
            }
            try
            {
                // An omsName with no matching folder is refused by name, before any file is
                // touched.
                Assert.That((string)Get("L_UpdateOMS?sourceEdition=1.5&targetEdition=1.6&omsName=Other&packFileFullName=" + Q(package) + "&packFileName=p.zip")["message"],
                    Is.EqualTo("没有找到运维客户端Other"));
                JToken updated = Get("L_UpdateOMS?sourceEdition=1.5&targetEdition=1.6&omsName=OMSConsoleTest&packFileFullName=" + Q(package) + "&packFileName=p.zip");
                Assert.That((bool)updated["success"], Is.True, (string)updated["message"]);
                Assert.That(File.ReadAllText(Path.Combine(console, "OMS.exe.config")), Is.EqualTo("new"));
                Assert.That(File.ReadAllText(Path.Combine(console, "Resource", "skin.css")), Is.EqualTo("css"));
                // After the update, version.txt holds the targetEdition.
                Assert.That(File.ReadAllText(Path.Combine(console, "Config", "version.txt")), Is.EqualTo("1.6"));
                string records = Path.Combine(root, "CityTemp", "default", "RecordUpdateOMS");
                // Exactly one record file is written, and it lists the replaced config file.
                Assert.That(File.ReadAllText(Directory.GetFiles(records).Single()), Does.Contain("OMS.exe.config"));

                Assert.That((bool)Get("L_DeleteUpdateOMSLog")["success"], Is.True);
                // Deleting the log removes the whole RecordUpdateOMS folder, not only its files.
                Assert.That(Directory.Exists(records), Is.False);
            }
            finally
            {
                // Runs even when an assertion fails, so the next run again starts from a fresh
                // console folder and package.
                Directory.Delete(console, true);
                File.Delete(package);
            }
        }

        [Test]
        public void TheMicroServiceHostComesFromTheDataDictionary()
        {
            Assert.That((string)Get("L_GetOMSNameService?_version=124")["message"], Is.EqualTo(""));
            // The host is stored in a child node (PARENTID 96201) under a top-level node; both
            // rows are deleted in finally, so the empty answer above holds again on the next run.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (96201, -1, N'通用配置', '')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (96202, 96201, N'微服务器地址', 'http://127.0.0.1:8200')");
            try
            {
                Assert.That((string)Get("L_GetOMSNameService?_version=124")["message"], Is.EqualTo("http://127.0.0.1:8200"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (96201, 96202)");
            }
        }

        [Test]
        public void DepartmentsAreAddedEditedMovedListedAndDeleted()
        {
            string name = Unique("总部");
            string top = AddOU(name);
            // A second department with the same name is refused.
            Assert.That((string)Get("U_AddOU?pid=-1&OUName=" + Q(name) + "&description=&comment=")["message"], Is.EqualTo("部门名称已存在"));
            string sub = (string)Get("U_AddOU?pid=" + top + "&OUName=" + Q(name + "-一科") + "&description=&comment=")["OUID"];

            JToken info = Get("U_GetOneOUInfo?OUID=" + sub)["info"];
            // The code chains IDs from department 1 downward, joined by dashes, and the level
            // counts the steps below it: with top 500 and sub 501 the code is 1-500-501 at level
            // 2.
            Assert.That((string)info["OUCode"], Is.EqualTo("1-" + top + "-" + sub));
            Assert.That((string)info["level"], Is.EqualTo("2"));

            // With selectOU, the tree expands the path to that department; the recursive JSONPath
            // filter finds top among the nested children, and sub is its first child and a leaf.
            JToken tree = Get("U_GetOUTree?selectOU=" + sub);
            JToken node = tree.SelectToken("$..children[?(@.id == '" + top + "')]");
            Assert.That((string)node["children"][0]["id"], Is.EqualTo(sub));
            Assert.That((bool)node["expanded"], Is.True);
            Assert.That((bool)node["children"][0]["leaf"], Is.True);

            Assert.That((bool)Get("U_EditOneOUInfo?OUID=" + sub + "&OUName=" + Q(name + "-二科") + "&description=x&comment=y")["success"], Is.True);
            // Renaming to a name already in use, here the parent's, is refused.
            Assert.That((string)Get("U_EditOneOUInfo?OUID=" + sub + "&OUName=" + Q(name) + "&description=x&comment=y")["message"], Is.EqualTo("部门名称已存在"));
            Assert.That(Get("U_GetOUList")["OUList"].Any(ou => (string)ou["ID"] == sub && (string)ou["OUName"] == name + "-二科"), Is.True);

            Assert.That((string)Get("U_DeleteOU?OUID=" + top)["message"], Is.EqualTo("该部门下存在子部门，无法删除"));
            // Moving to -1 puts sub directly under department 1 and rewrites its code to 1-sub;
            // top is left childless and can be deleted.
            Assert.That((bool)Get("U_DragOU?OUID=" + sub + "&newParentOUID=-1&OUList=")["success"], Is.True);
            Assert.That((string)Get("U_GetOneOUInfo?OUID=" + sub)["info"]["OUCode"], Is.EqualTo("1-" + sub));
            Assert.That((bool)Get("U_DeleteOU?OUID=" + top)["success"], Is.True);
            AddUser(sub, Unique("u"), "科员");
            // A department that holds users can't be deleted either; sub and its user stay in
            // place.
            Assert.That((string)Get("U_DeleteOU?OUID=" + sub)["message"], Is.EqualTo("该部门下存在用户，无法删除"));
        }

        [Test]
        public void UsersAreAddedEditedFoundAndMoved()
        {
            string ou = AddOU(Unique("用户部"));
            string other = AddOU(Unique("他部"));
            string login = Unique("zs");
            string user = AddUser(ou, login, "张三");
            // A duplicate login and an unknown department are each refused with their own message.
            Assert.That((string)Get("U_AddUser?OUID=" + ou + "&loginName=" + login + "&password=p&userName=x")["message"], Is.EqualTo("登录名已存在"));
            Assert.That((string)Get("U_AddUser?OUID=999999&loginName=" + Unique("x") + "&password=p&userName=x")["message"], Is.EqualTo("部门不存在"));
            // Adding also takes a JSON body; the second login is the first one with b appended.
            string second = (string)Post("U_AddUser", "{\"OUID\":\"" + ou + "\",\"loginName\":\"" + login + "b\",\"password\":\"p\",\"userName\":\"李四\"}")["userID"];

            JToken list = Get("U_GetOneOUUserList?OUID=" + ou);
            Assert.That((int)list["totalProperty"], Is.EqualTo(2));
            Assert.That((string)list["root"][0]["phone"], Is.EqualTo("138"));
            // start is a zero-based offset: start=1 with limit 5 skips the first user and returns
            // only second, while totalProperty still counts both.
            JToken page = Get("U_GetOneOUUserListNew?OUID=" + ou + "&start=1&limit=5");
            Assert.That((string)page["root"].Single()["userID"], Is.EqualTo(second));
            Assert.That((int)page["totalProperty"], Is.EqualTo(2));
            // A non-numeric start gets a JSON message, not an HTTP error.
            Assert.That((string)Get("U_GetOneOUUserListNew?OUID=" + ou + "&start=a&limit=5")["message"], Is.EqualTo("start不是数值类型！"));

            // Renaming the first user to the second user's login is refused.
            Assert.That((string)Get("U_EditUser?userID=" + user + "&loginName=" + login + "b&userName=x&oldLoginName=" + login)["message"], Is.EqualTo("登录名已存在"));
            // Keeping the user's own login while changing other fields succeeds, so the duplicate
            // check leaves the user's own row out.
            Assert.That((bool)Get("U_EditUser?userID=" + user + "&loginName=" + login + "&userName=" + Q("张三丰") + "&phone=139&email=&ddid=&wxid=&oldLoginName=" + login + "&mark=m&userImage=")["success"], Is.True);
            // Takes form-style fields and renames second to the first login with c appended.
            Assert.That((bool)Post("U_EditUserSource", "userID=" + second + "&loginName=" + login + "c&userName=li&phone=1")["success"], Is.True);
            // The key search matches on user name, here the one just set.
            JToken found = Get("U_GetUserByKey?key=" + Q("张三丰"));
            Assert.That((string)found["root"].Single()["loginName"], Is.EqualTo(login));
            Assert.That((string)found["root"].Single()["OUID"], Is.EqualTo(ou));
            Assert.That(Get("U_GetUserList")["userList"].Any(u => (string)u["loginName"] == login + "c"), Is.True);

            // A move to an unknown department is refused, and the move that follows leaves the
            // user as the only member of other.
            Assert.That((string)Get("U_JumpToAnotherOU?userID=" + user + "&oldOUID=" + ou + "&newOUID=999999")["message"], Is.EqualTo("部门不存在"));
            Assert.That((bool)Get("U_JumpToAnotherOU?userID=" + user + "&oldOUID=" + ou + "&newOUID=" + other)["success"], Is.True);
            Assert.That((string)Get("U_GetOneOUUserList?OUID=" + other)["root"].Single()["userID"], Is.EqualTo(user));
        }

        [Test]
        public void PasswordsAreChangedAndAQuickChangeRollsBack()
        {
            string login = Unique("pw");
            string user = AddUser(AddOU(Unique("密码部")), login, "改密", "old");
            // Reads the PASSWORD column directly, so each check sees the value the service stored.
            Func<object> password = () => WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = @p0", user);

            // The loginName must belong to userID; a mismatch is reported as an unknown user and
            // changes nothing.
            Assert.That((string)Get("U_UpdatePassword?userID=" + user + "&newPassword=n1&loginName=other")["message"], Is.EqualTo("用户不存在"));
            Assert.That((bool)Get("U_UpdatePassword?userID=" + user + "&newPassword=n1&loginName=" + login)["success"], Is.True);
            Assert.That(password(), Is.EqualTo("n1"));
            // A successful change also sets lastPwdModifyTime.
            Assert.That(WorkflowData.Scalar("SELECT lastPwdModifyTime FROM FLOW_USERS WHERE 用户ID = @p0", user), Is.Not.InstanceOf<DBNull>());
            Assert.That((bool)Post("U_UpdatePwd", "{\"userID\":\"" + user + "\",\"newPassword\":\"n2\"}")["success"], Is.True);
            // An empty new password is refused and leaves n2 stored, as the next check confirms.
            Assert.That((string)Get("U_UpdatePwd?userID=" + user + "&newPassword=")["message"], Is.EqualTo("密码不能为空"));
            Assert.That(password(), Is.EqualTo("n2"));

            // rollback=false stores tmp; rollback=true then restores n2 whatever newPassword says,
            // and a second rollback finds nothing left to restore.
            Assert.That((bool)Get("U_UpdatePasswordQuick?loginName=" + login + "&newPassword=tmp&rollback=false")["success"], Is.True);
            Assert.That(password(), Is.EqualTo("tmp"));
            Assert.That((bool)Get("U_UpdatePasswordQuick?loginName=" + login + "&newPassword=&rollback=true")["success"], Is.True);
            Assert.That(password(), Is.EqualTo("n2"));
            Assert.That((string)Get("U_UpdatePasswordQuick?loginName=" + login + "&newPassword=&rollback=true")["message"], Is.EqualTo("没有可回退的密码"));
        }

        [Test]
        public void ADeletedUserIsKeptInTheRecycleBinAndBroughtBack()
        {
            string ou = AddOU(Unique("回收部"));
            string login = Unique("rc");
            string user = AddUser(ou, login, Unique("回收"));
            // The loginName must match the user, or nothing is deleted.
            Assert.That((string)Get("U_DeleteUser?userID=" + user + "&ouID=" + ou + "&loginName=other")["message"], Is.EqualTo("用户不存在"));
            Assert.That((bool)Get("U_DeleteUser?userID=" + user + "&ouID=" + ou + "&loginName=" + login)["success"], Is.True);
            // Deleting removes the row from FLOW_USERS; from then on the user exists only in the
            // recycle bin.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 用户ID = @p0", user), Is.EqualTo(0));

            JToken bin = Get("U_GetRecoveryUser")["root"].Single(u => (string)u["loginName"] == login);
            Assert.That((string)bin["OUID"], Is.EqualTo(ou));
            // The bin entry reports that its department still exists and that its login is not
            // taken.
            Assert.That((bool)bin["OUExist"], Is.True);
            Assert.That((bool)bin["loginNameExist"], Is.False);
            JToken page = Get("U_GetRecoveryUserNew?start=0&limit=1000");
            Assert.That(page["root"].Any(u => (string)u["loginName"] == login), Is.True);
            // With limit 1000 the page is expected to hold every bin entry, so totalProperty
            // equals the count returned.
            Assert.That((int)page["totalProperty"], Is.EqualTo(page["root"].Count()));

            // Someone else took the login name meanwhile: it cannot come back until that one goes.
            string taker = AddUser(ou, login, Unique("占用"));
            // Empty OUID, loginName and site bring the user back to its own department under its
            // own login, which fails while another user holds that login.
            Assert.That((string)Get("U_RecoveryUser?ID=" + bin["ID"] + "&OUID=&loginName=&site=")["message"], Is.EqualTo("用户登录名已被占用，无法恢复"));
            // Deleting the taker straight from the table frees the login without putting it in the
            // bin.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", taker);
            Assert.That((bool)Get("U_RecoveryUser?ID=" + bin["ID"] + "&OUID=&loginName=&site=")["success"], Is.True);
            Assert.That((string)Get("U_GetOneOUUserList?OUID=" + ou)["root"].Single()["loginName"], Is.EqualTo(login));
            Assert.That(Get("U_GetRecoveryUser")["root"].Any(u => (string)u["loginName"] == login), Is.False);

            // The user is deleted a second time to test hiding, and its bin ID is read afresh
            // instead of reusing bin["ID"].
            Get("U_DeleteUser?userID=" + user + "&ouID=" + ou + "&loginName=" + login);
            string id = (string)Get("U_GetRecoveryUser")["root"].Single(u => (string)u["loginName"] == login)["ID"];
            // A hidden entry no longer counts as being in the bin, so recovering it is refused.
            Assert.That((bool)Get("U_HideRecoveryUser?ID=" + id)["success"], Is.True);
            Assert.That((string)Get("U_RecoveryUser?ID=" + id + "&OUID=&loginName=&site=")["message"], Is.EqualTo("该用户不在回收站中"));
        }

        [Test]
        public void AUserWhoLeftIsListedAndTakenBack()
        {
            string ou = AddOU(Unique("离职部"));
            string login = Unique("lz");
            string user = AddUser(ou, login, "离职");
            Assert.That((string)Get("U_CancelUser?userID=999999")["message"], Is.EqualTo("用户不存在"));
            // Cancelling lists the user under U_GetCancelUsers and takes it out of its
            // department's list; U_RecoveryCancelUser reverses both.
            Assert.That((bool)Get("U_CancelUser?userID=" + user)["success"], Is.True);
            Assert.That(Get("U_GetCancelUsers")["root"].Any(u => (string)u["userID"] == user), Is.True);
            Assert.That(Get("U_GetOneOUUserList?OUID=" + ou)["root"], Is.Empty);
            Assert.That((bool)Get("U_RecoveryCancelUser?userID=" + user)["success"], Is.True);
            Assert.That(Get("U_GetCancelUsers")["root"].Any(u => (string)u["userID"] == user), Is.False);
            Assert.That((string)Get("U_GetOneOUUserList?OUID=" + ou)["root"].Single()["userID"], Is.EqualTo(user));
        }

        [Test]
        public void AUsersRolesStationsAndMapsAreSetOneUserOrMany()
        {
            string ou = AddOU(Unique("角色部"));
            string a = AddUser(ou, Unique("ra"), "甲"), b = AddUser(ou, Unique("rb"), "乙");
            // Old rows with these fixed IDs are removed first so the inserts can't clash; all
            // three are type 2 groups, told apart by their name prefixes, and VISIBLE names the
            // system each belongs to.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (96211, 96212, 96213)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, VISIBLE) VALUES (96211, N'巡检员', 2, '2-96211', 1, N'手持系统')");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, VISIBLE) VALUES (96212, N'站点_东区', 2, '2-96212', 1, 'webgis')");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, VISIBLE) VALUES (96213, N'地图_管网', 2, '2-96213', 1, N'手持系统')");

            Assert.That((string)Get("U_GetUserRelationList?userID=999999")["message"], Is.EqualTo("用户不存在"));
            // Roles and stations go as comma-separated IDs, maps by solution name, which matches
            // the map group's name after its prefix.
            Assert.That((bool)Post("U_SetUserRelationList", "{\"userID\":\"" + a + "\",\"roleList\":\"96211\",\"stationList\":\"96212\",\"mobileMapList\":\"管网\"}")["success"], Is.True);
            JToken relations = Get("U_GetUserRelationList?userID=" + a);
            // Each relation list is grouped, so the JSONPath looks inside every group for the
            // entry and reads its isChecked flag.
            Assert.That((bool)relations.SelectToken("$.roleList[*].roleList[?(@.roleID == '96211')].isChecked"), Is.True);
            Assert.That((bool)relations.SelectToken("$.stationList[*].stationList[?(@.stationID == '96212')].isChecked"), Is.True);
            Assert.That((bool)relations.SelectToken("$.mobileMapList[*].mobileMapList[?(@.solutionName == '管网')].isChecked"), Is.True);
            // A role of the handheld system makes the user a patrol man.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLMAN WHERE USERID = @p0", a), Is.EqualTo(1));

            // An empty user list is refused before anything is written.
            Assert.That((string)Post("U_AddMuchUserRelationList", "{\"userList\":\"\",\"roleList\":\"96211\"}")["message"], Is.EqualTo("请选择用户"));
            // Adding the role for both users yields two rows, and the delete then removes the role
            // and station links for both.
            Assert.That((bool)Post("U_AddMuchUserRelationList", "{\"userList\":\"" + a + "," + b + "\",\"roleList\":\"96211\",\"stationList\":\"\"}")["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 机构ID = 96211"), Is.EqualTo(2));
            Assert.That((bool)Post("U_DeleteMuchUserRelationList", "{\"userList\":\"" + a + "," + b + "\",\"roleList\":\"96211\",\"stationList\":\"96212\"}")["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 机构ID IN (96211, 96212)"), Is.EqualTo(0));
            Assert.That((bool)Post("U_SetMuchUserRelationList", "{\"userList\":\"" + b + "\",\"roleList\":\"96211\"}")["success"], Is.True);
            // After the set for b alone, b is the only holder of 96211; the scalar is compared
            // with the ID as an int.
            Assert.That(WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USER_ROLE WHERE 机构ID = 96211"), Is.EqualTo(int.Parse(b)));

            JToken batch = Get("U_GetMuchUserRelationList");
            // The batch view groups users by department, and its role list offers 96211 but not
            // the station 96212.
            Assert.That(batch.SelectToken("$.userList[?(@.OUID == '" + ou + "')].userList").Count(), Is.EqualTo(2));
            Assert.That(batch.SelectToken("$.roleList[*].roleList[?(@.roleID == '96211')]"), Is.Not.Null);
            Assert.That(batch.SelectToken("$.roleList[*].roleList[?(@.roleID == '96212')]"), Is.Null);
            Assert.That(Get("U_GetUserListForBatchOper?OUID=" + ou).Single()["userList"].Count(), Is.EqualTo(2));
        }

        [Test]
        public void AUserJoinsASitesCompanyAndTheMainSiteIsChecked()
        {
            string ou = AddOU(Unique("企业"));
            string user = AddUser(ou, Unique("jo"), "加入");
            string other = AddOU(Unique("合作企业"));
            // A site and a company are written directly, the company linked to that site and to
            // the department other, so joining by site code puts the user in other.
            WorkflowData.Execute("INSERT INTO CIV_门户_站点资源表 (站点代码, 站点名称) VALUES ('S9621', N'东区站')");
            object site = WorkflowData.Scalar("SELECT ID FROM CIV_门户_站点资源表 WHERE 站点代码 = 'S9621'");
            WorkflowData.Execute("INSERT INTO CIV_门户_企业信息表 (名称, 站点ID, 机构ID) VALUES (N'合作企业', @p0, @p1)", site, other);

            // An unknown site code is refused.
            Assert.That((string)Get("U_JoinOrganization?userID=" + user + "&site=NONE&mark=")["message"], Is.EqualTo("站点不存在"));
            Assert.That((bool)Get("U_JoinOrganization?userID=" + user + "&site=S9621&mark=m")["success"], Is.True);
            // mark is stored as the remark in the user extension table.
            Assert.That(WorkflowData.Scalar("SELECT 备注 FROM CIV_门户_用户信息扩展表 WHERE 用户ID = @p0", user), Is.EqualTo("m"));
            Assert.That(Get("U_GetOneOUUserList?OUID=" + other)["root"].Any(u => (string)u["userID"] == user), Is.True);

            // The answer is false until the dictionary holds a site code under a 通用配置 node; once
            // it names S9621, the site the user joined, it is true.
            Assert.That((string)Get("CheckMainServer?userID=" + user)["message"], Is.EqualTo("false"));
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (96221, -1, N'通用配置', '')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (96222, 96221, N'站点代码', 'S9621')");
            try
            {
                Assert.That((string)Get("CheckMainServer?userID=" + user)["message"], Is.EqualTo("true"));
                Assert.That((string)Get("CheckMainServer?userID=999999")["message"], Is.EqualTo("用户不存在"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (96221, 96222)");
            }
        }

        [Test]
        public void LockedUsersAreListedAndUnlocked()
        {
            string login = Unique("lk");
            string user = AddUser(AddOU(Unique("锁定部")), login, "锁定");
            // failNumber 5 with openTime an hour ahead is what the lock list reports as locked;
            // isLocked and failNumber come back as strings.
            WorkflowData.Execute("UPDATE FLOW_USERS SET failNumber = 5, openTime = @p1 WHERE 用户ID = @p0", user, DateTime.Now.AddHours(1));
            JToken locked = Get("U_GetLockUsers?key=" + login)["root"].Single();
            Assert.That((string)locked["isLocked"], Is.EqualTo("是"));
            Assert.That((string)locked["failNumber"], Is.EqualTo("5"));
            // Clearing the lock sets failNumber back to 0, and the user is then reported as
            // unlocked.
            Assert.That((bool)Get("U_ClearLock?userID=" + user)["success"], Is.True);
            locked = Get("U_GetLockUsers?key=" + login)["root"].Single();
            Assert.That((string)locked["isLocked"], Is.EqualTo("否"));
            Assert.That((string)locked["failNumber"], Is.EqualTo("0"));
        }
    }
}
