/*
 * Serves the platform's sign-in, token, user, website, menu, map-solution, captcha and key-pair
 * operations over WCF REST, reading and writing the workflow database through DataBaseHelper. Most
 * public operations hand a private worker to Run, which serializes what the worker returns and
 * turns any thrown exception into the {"error"} shape built by Fault; the sign-in operations go
 * through Jsonp instead, so a callback can wrap the answer. Sign-in runs UserByName, then the
 * password and menu checks, then IssueToken, and finally writes the login record and sets the
 * cookie. Every operation that takes a token resolves it through SignedIn, which throws when the
 * token is invalid or expired. POST variants read their fields with Body or BodyAs and forward
 * them to the matching GET method, while captcha codes and third-party authority codes live in the
 * Redis cache with short expiries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Services.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.Services
{
    /// <summary>
    /// 平台基础服务 (rest/services.svc): the platform's sign-in and the settings its websites start from.
    /// Users are FLOW_USERS (工号, PASSWORD, 状态 正常), their departments (FLOW_GROUPS of type 1) and
    /// roles (type 2) by FLOW_USER_ROLE; a token is kept on the user (token, tokenexpiration in
    /// milliseconds since 1970) as TokenManager reads it. A website (client) is a CIV_WEBSITES row
    /// (SystemConfig), its map a CIV_MAPCONFIGS row (MapSolution, 关联用户 the users' IDs between
    /// commas), its menus the SYSMENUTREE nodes whose VISIBLE is the client and its map components
    /// the UI resources (PARENTID -2; VISIBLE 1 pc, 2 pad, 3 both), both granted to roles by their
    /// codes (SYSPURVIEW). Each sign-in is written to 用户登录记录表. Refusals answer
    /// {"error":{"message","code"}}.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Content type of every plain JSON answer; Jsonp switches to application/javascript only
        /// when a callback is given.
        /// </summary>
        private const string JsonType = "application/json; charset=utf-8";
        /// <summary>
        /// Token lifetime in minutes when expiration is missing, not an integer, or not positive:
        /// 1440 minutes, which is one day.
        /// </summary>
        private const int DefaultExpiration = 1440;
        private const string UIParent = "-2";

        #region 通用

        /// <summary>
        /// A string value is sent as it stands, so JSON that is already serialized is not encoded
        /// twice; any other value is serialized first. As a result Json("") sends an empty body
        /// rather than "\"\"".
        /// </summary>
        private static Message Json(object value)
        {
            return WebOperationContext.Current.CreateTextResponse(value as string ?? JsonConvert.SerializeObject(value), JsonType);
        }

        private static Message Jsonp(string callback, object value)
        {
            // The value is serialized once here; without a callback that JSON string goes to Json,
            // which sends it unchanged because it is a string. With callback "cb" and value
            // {success:true}, the answer is cb({"success":true}).
            string json = JsonConvert.SerializeObject(value);
            if (string.IsNullOrWhiteSpace(callback))
            {
                return Json(json);
            }
            return WebOperationContext.Current.CreateTextResponse(callback + "(" + json + ")", "application/javascript; charset=utf-8");
        }

        /// <summary>
        /// Every refusal shares this shape, {"error":{"message":...,"code":"1004"}}, unless a
        /// caller passes another code; none in this class does.
        /// </summary>
        private static object Fault(string message, string code = "1004")
        {
            return new { error = new { message = message, code = code } };
        }

        /// <summary>
        /// Any exception the job throws, including the one from SignedIn, comes back as a normal
        /// JSON body in the error shape carrying the exception's message, not as a WCF fault.
        /// </summary>
        private static Message Run(Func<object> job)
        {
            try
            {
                return Json(job());
            }
            catch (Exception ex)
            {
                return Json(Fault(ex.Message));
            }
        }

        /// <summary>
        /// The fields of a POST body: a JSON object or form fields; a field that is not there reads as null.
        /// </summary>
        private static Dictionary<string, string> Body(Stream stream)
        {
            // The whole body is read as UTF-8 and trimmed, so its first character decides the
            // format: "{" means a JSON object, anything else means form fields.
            string text;
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                text = reader.ReadToEnd().Trim();
            }
            // Keys are case-insensitive, so "UserName" and "username" in a body both answer
            // Field(f, "username").
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (text.StartsWith("{"))
            {
                foreach (var property in JObject.Parse(text).Properties())
                {
                    // String and null values keep their raw text, with null staying null. Numbers,
                    // booleans, objects and arrays become their compact JSON text:
                    // {"expiration":60} gives "60" and {"a":[1]} gives "[1]".
                    fields[property.Name] = property.Value.Type == JTokenType.String || property.Value.Type == JTokenType.Null
                        ? (string)property.Value : property.Value.ToString(Formatting.None);
                }
            }
            else
            {
                // ParseQueryString decodes %xx and "+". A segment without "=" has a null key,
                // which the Where drops. Repeated keys come back joined with commas, so "a=1&a=2"
                // gives "1,2".
                var form = HttpUtility.ParseQueryString(text);
                foreach (string key in form.AllKeys.Where(k => k != null))
                {
                    fields[key] = form[key];
                }
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            // A missing field reads as null, and the forwarding methods pass that on exactly as if
            // the GET argument were absent.
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static T BodyAs<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                // The whole body is deserialized into T. Callers check the result for null, and
                // malformed JSON throws, which Run turns into an error answer.
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }

        private static string Cell(DataRow row, string column)
        {
            // A missing column and a DBNull both read as "", so callers can compare and parse
            // without null checks. For example, a user row without a failNumber column reads as
            // "", which SignIn then counts from 0.
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToString(row[column]) : "";
        }

        private static DataRow First(string sql, params DbPara[] paras)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras);
            // Only the first row is used and any further rows are ignored; a null table or an
            // empty one both give null.
            return dt == null || dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        #endregion

        #region 用户与令牌

        private static DataRow UserByName(string loginName)
        {
            // Only users whose 状态 is 正常 are found; a blank name returns null without running the
            // query.
            return string.IsNullOrWhiteSpace(loginName) ? null : First("select * from FLOW_USERS where 工号 = @name and 状态 = '正常'", DbPara.New("name", loginName));
        }

        /// <summary>
        /// The user of a token that has not expired; null for none.
        /// </summary>
        private static DataRow UserByToken(string token)
        {
            // TokenManager decides validity before the database is queried, so an expired token
            // never reaches the lookup.
            if (!TokenManager.IsTokenVaild(token))
            {
                return null;
            }
            return First("select * from FLOW_USERS where token = @token and 状态 = '正常'", DbPara.New("token", token));
        }

        private static DataRow SignedIn(string token)
        {
            DataRow user = UserByToken(token);
            if (user == null)
            {
                // The exception is thrown rather than returned: inside Run it becomes the error
                // body with this message, and outside Run it propagates to the caller.
                throw new Exception("登录已失效，请重新登录");
            }
            return user;
        }

        /// <summary>
        /// The user's token, kept while it has not expired, else a new one; valid expiration minutes
        /// (a day when not given) from now. connString: the database of another system, or null.
        /// </summary>
        private static string IssueToken(DataRow user, string expiration, string connString = null)
        {
            int minutes;
            // A non-numeric, zero or negative expiration falls back to DefaultExpiration; "30"
            // gives 30 minutes.
            if (!int.TryParse(expiration, out minutes) || minutes <= 0)
            {
                minutes = DefaultExpiration;
            }
            string token = Cell(user, "token");
            double expires;
            // The stored token is reused while its tokenexpiration (milliseconds since 1970) lies
            // in the future; an empty, unparsable or past value gets a fresh 32-hex-digit GUID.
            // The expiration is always rewritten from now, so signing in with "60" sets it to now
            // plus 60 minutes even when the old expiry was later.
            if (string.IsNullOrEmpty(token) || !double.TryParse(Cell(user, "tokenexpiration"), out expires) || expires < Utils.ToMilliseconds1970(DateTime.Now))
            {
                token = Guid.NewGuid().ToString("N");
            }
            // Raw SqlParameters are used because this ExecuteNonQuery overload takes a connection
            // string, which lets SubToken write the token into another system's database.
            var paras = new[]
            {
                new System.Data.SqlClient.SqlParameter("@token", token),
                new System.Data.SqlClient.SqlParameter("@expiration", Utils.ToMilliseconds1970(DateTime.Now.AddMinutes(minutes))),
                new System.Data.SqlClient.SqlParameter("@id", user["用户ID"])
            };
            string err;
            // A null connString writes to the workflow database, where UserByName read the user.
            DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set token = @token, tokenexpiration = @expiration where 用户ID = @id",
                connString ?? ConnectionStringManager.WorkflowConnectionString, paras, out err);
            if (!string.IsNullOrEmpty(err))
            {
                // Database errors arrive through err instead of an exception, so they are rethrown
                // here carrying the database's message.
                throw new Exception(err);
            }
            return token;
        }

        /// <summary>
        /// Whether the user's roles are granted a menu of the client.
        /// </summary>
        private static bool HasMenu(DataRow user, string client)
        {
            // Counts the client's menu nodes granted through SYSPURVIEW role codes to any
            // FLOW_GROUPS row the user belongs to; the join does not filter on 类型, so groups of
            // every type count.
            object count = DataBaseHelper.ExecuteScalar(@"select count(*) from SYSMENUTREE t1, SYSPURVIEW t2, FLOW_GROUPS t3, FLOW_USER_ROLE t4
                where t1.VISIBLE = @client and t1.NODEID = t2.RESID and t2.ROLECODE = t3.编码 and t3.机构ID = t4.机构ID and t4.用户ID = @id",
                DbPara.New("client", client), DbPara.New("id", user["用户ID"]));
            return Convert.ToInt32(count) > 0;
        }

        /// <summary>
        /// Signs a user in to a client: the password (when it is checked) and the client's menus (unless
        /// skipped) are checked, the token issued, the sign-in written and the authorization cookie set.
        /// A wrong password counts the user's failures (NeedTryTime).
        /// </summary>
        private static object SignIn(string username, string password, bool checkPassword, string client, string referer, string ip, string expiration, string skipMenuTest)
        {
            // The checks run in order (name, client, user, password, menus), and each refusal is
            // returned as an object rather than thrown, so the caller still gets a normal answer.
            if (string.IsNullOrWhiteSpace(username))
            {
                return Fault("用户名不能为空");
            }
            if (string.IsNullOrWhiteSpace(client))
            {
                return Fault("系统名称不能为空");
            }
            DataRow user = UserByName(username);
            if (user == null)
            {
                return Fault("用户不存在：" + username);
            }
            // The stored PASSWORD text is compared ordinally with the given one; a null password
            // is treated as "", which matches a user whose PASSWORD is empty or missing.
            if (checkPassword && Cell(user, "PASSWORD") != (password ?? ""))
            {
                int fails;
                // An unparsable or missing failNumber counts from 0; a stored 2 becomes 3, which
                // is written back and returned as NeedTryTime. This answer has success false
                // rather than the error shape.
                fails = (int.TryParse(Cell(user, "failNumber"), out fails) ? fails : 0) + 1;
                DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set failNumber = @fails where 用户ID = @id", DbPara.New("fails", fails), DbPara.New("id", user["用户ID"]));
                return new { success = false, message = "用户名或密码错误", NeedTryTime = fails };
            }
            // The menu check is skipped only for skipMenuTest "true" in any case, or "1"; any
            // other value, including null, runs HasMenu.
            if (!string.Equals(skipMenuTest, "true", StringComparison.OrdinalIgnoreCase) && skipMenuTest != "1" && !HasMenu(user, client))
            {
                return Fault("没有访问系统" + client + "的权限");
            }
            // The token is issued first, so if IssueToken throws, the failure count is not reset,
            // no login is recorded and no cookie is set.
            string token = IssueToken(user, expiration);
            DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set failNumber = 0 where 用户ID = @id", DbPara.New("id", user["用户ID"]));
            // A blank ip argument falls back to the request's own address from Utils.GetClientIP,
            // and a null referer is stored as "".
            DataBaseHelper.ExecuteNonQuery("insert into 用户登录记录表 (用户登录名, 用户名, 系统类型, 终端, IP, 登录时间) values (@name, @fullName, @client, @referer, @ip, @time)",
                DbPara.New("name", username), DbPara.New("fullName", Cell(user, "名称")), DbPara.New("client", client), DbPara.New("referer", referer ?? ""),
                DbPara.New("ip", string.IsNullOrWhiteSpace(ip) ? Utils.GetClientIP() : ip), DbPara.New("time", DateTime.Now));
            // The authorization cookie is set for the login name, after the token is written and
            // the login recorded.
            AuthorizationOper.AddAuthorizationCookie(username);
            return new { success = true, token = token };
        }

        public Message GenerateToken(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest)
        {
            // This is the password-checked sign-in; the result goes through Jsonp, so a callback
            // wraps it.
            return Jsonp(callback, SignIn(username, password, true, client, referer, ip, expiration, skipMenuTest));
        }

        public Message GenerateTokenPost(Stream requestStream)
        {
            var f = Body(requestStream);
            // Every argument, the callback included, may come from the body; a missing field is
            // passed as null.
            return GenerateToken(Field(f, "username"), Field(f, "password"), Field(f, "client"), Field(f, "referer"), Field(f, "ip"), Field(f, "expiration"), Field(f, "callback"), Field(f, "skipMenuTest"));
        }

        /// <summary>
        /// The sign-in of a page the user jumps from (key, the way of the jump, changes nothing of it).
        /// </summary>
        public Message GenerateToken_XD(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string key)
        {
            return GenerateToken(username, password, client, referer, ip, expiration, callback, skipMenuTest);
        }

        /// <summary>
        /// The sign-in of a user whom the one-code system has identified: no password.
        /// </summary>
        public Message GenerateToken_HGY(string username, string client, string referer, string ip, string expiration, string callback, string skipMenuTest)
        {
            // checkPassword is false, so the null password is never compared, and the menu check
            // still applies unless skipMenuTest skips it.
            return Jsonp(callback, SignIn(username, null, false, client, referer, ip, expiration, skipMenuTest));
        }

        public Message GenerateTokenRSA(string username, string password, string client, string referer, string ip, string expiration, string callback, string skipMenuTest, string keyID, string rsaUser)
        {
            try
            {
                // The username is decrypted only when rsaUser is exactly "1"; the password is
                // always decrypted with the same keyID. The key pair stays in Cryptography.KeyIDs
                // afterwards.
                if (rsaUser == "1")
                {
                    username = Cryptography.RSADecrypt(username, keyID);
                }
                return GenerateToken(username, Cryptography.RSADecrypt(password, keyID), client, referer, ip, expiration, callback, skipMenuTest);
            }
            catch (Exception ex)
            {
                // A decryption failure is answered in the error shape through Jsonp, honouring the
                // callback.
                return Jsonp(callback, Fault(ex.Message));
            }
        }

        /// <summary>
        /// The sign-in from outside: the account (name) and its one-time code (code: the password
        /// encrypted under the request's own key pair, keyID), whose key pair is then dropped.
        /// </summary>
        public Message GenerateTokenRSAEncrypt(LoginUserInfo userInfo)
        {
            if (userInfo == null)
            {
                return Json(Fault("缺少登录信息"));
            }
            try
            {
                // Decrypting before SignIn means a bad code or keyID lands in the catch and never
                // reaches the user lookup.
                string password = Cryptography.RSADecrypt(userInfo.code, userInfo.keyID);
                object result = SignIn(userInfo.name, password, true, userInfo.client, userInfo.referer, userInfo.ip, userInfo.expiration, userInfo.skipMenuTest);
                // The key pair is removed only once SignIn returns, whether it succeeded or
                // refused; when decryption or SignIn throws, removal is skipped. A null keyID is
                // passed as "".
                Cryptography.KeyIDs.Remove(userInfo.keyID ?? "");
                return Jsonp(userInfo.callback, result);
            }
            catch (Exception ex)
            {
                return Jsonp(userInfo.callback, Fault(ex.Message));
            }
        }

        /// <summary>
        /// A token for a user without a password or client, for the systems that have signed the user in.
        /// </summary>
        private static object QuickToken(string loginName)
        {
            // No password, no menu check, no login record and no cookie: only the user lookup and
            // IssueToken with the default one-day lifetime.
            DataRow user = UserByName(loginName);
            if (user == null)
            {
                return Fault("用户不存在：" + loginName);
            }
            return new { success = true, token = IssueToken(user, null) };
        }

        public Message GenerateTokenQuick(string loginName)
        {
            return Run(() => QuickToken(loginName));
        }

        /// <summary>
        /// The token of an account the calling part has checked (041's AESDecryptToken); empty when no user has that name.
        /// </summary>
        public string GenerateTokenStrQuick(string loginName)
        {
            DataRow user = UserByName(loginName);
            // An unknown user gives "", while an exception from IssueToken reaches the caller,
            // since nothing here catches it.
            return user == null ? "" : IssueToken(user, null);
        }

        public Message GenerateTokenQuickPost(Stream requestStream)
        {
            // The body's loginName field is used, read case-insensitively through Body.
            return GenerateTokenQuick(Field(Body(requestStream), "loginName"));
        }

        /// <summary>
        /// The sign-in of an account the calling system has checked: its token, the sign-in written and the cookie set.
        /// </summary>
        public Message Login(string account)
        {
            // The client recorded in 用户登录记录表 is "login"; the blank ip makes SignIn use the
            // request's address, and skipMenuTest "true" skips HasMenu.
            return Run(() => SignIn(account, null, false, "login", "", "", null, "true"));
        }

        /// <summary>
        /// The token of a user in the database of a related system (a connection of ConnectionString.xml;
        /// the main one when none is named).
        /// </summary>
        private static object SubToken(string userName, string dbConnectionName)
        {
            // A blank name uses the workflow connection; a named connection that GetConnString
            // cannot resolve to a non-empty string is answered with success false.
            string conn = string.IsNullOrWhiteSpace(dbConnectionName) ? ConnectionStringManager.WorkflowConnectionString : ConnectionStringManager.GetConnString(dbConnectionName);
            if (string.IsNullOrEmpty(conn))
            {
                return new { success = false, message = "连接不存在：" + dbConnectionName, token = "" };
            }
            string err;
            // UserByName is not used because it always queries the main database; a null userName
            // is sent as "" so no row matches.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from FLOW_USERS where 工号 = @name and 状态 = '正常'", conn,
                new[] { new System.Data.SqlClient.SqlParameter("@name", userName ?? "") }, out err);
            if (dt == null || dt.Rows.Count == 0)
            {
                // A query error is reported as the message; with no error and no row, the message
                // names the missing user.
                return new { success = false, message = string.IsNullOrEmpty(err) ? "用户不存在：" + userName : err, token = "" };
            }
            // Passing conn to IssueToken writes the token back into the same related database the
            // user was read from.
            return new { success = true, message = "", token = IssueToken(dt.Rows[0], null, conn) };
        }

        public Message GeneratSubToken(string userName, string dbConnectionName)
        {
            return Run(() => SubToken(userName, dbConnectionName));
        }

        public Message GeneratSubToken_GL(string userName, string dbConnectionName)
        {
            // Same work as GeneratSubToken, through the same SubToken worker.
            return Run(() => SubToken(userName, dbConnectionName));
        }

        /// <summary>
        /// A code for a third party to get the user's token with (GetToken): one use, five minutes.
        /// </summary>
        public Message GetAuthorityCodeForThirdParty(string userName)
        {
            return Run(() =>
            {
                if (UserByName(userName) == null)
                {
                    return Fault("用户不存在：" + userName);
                }
                // The code is a GUID in 32 hex digits, cached under "AuthorityCode_"+code with the
                // user name as its value for five minutes.
                string code = Guid.NewGuid().ToString("N");
                CityServer.Lawer.Redis.Cache.InsertT("AuthorityCode_" + code, userName, DateTime.Now.AddMinutes(5));
                return new { success = true, code = code };
            });
        }

        public Message GetToken(string code)
        {
            return Run(() =>
            {
                // A blank code skips the cache lookup; an unknown code and an expired one both
                // read as empty and are refused the same way.
                string userName = string.IsNullOrWhiteSpace(code) ? null : CityServer.Lawer.Redis.Cache.GetT<string>("AuthorityCode_" + code);
                if (string.IsNullOrEmpty(userName))
                {
                    return Fault("授权码无效或已过期");
                }
                // The code is removed before the token is issued, so a second GetToken with it is
                // refused; this removal holds even if QuickToken then refuses.
                CityServer.Lawer.Redis.Cache.Remove("AuthorityCode_" + code);
                return QuickToken(userName);
            });
        }

        #endregion

        #region 用户信息

        private static DepartRole Group(DataRow row)
        {
            // 机构ID must hold a number convertible to Int32, while name and code fall back to ""
            // through Cell.
            return new DepartRole { OID = Convert.ToInt32(row["机构ID"]), name = Cell(row, "名称"), code = Cell(row, "编码") };
        }

        private static List<DataRow> Groups(object userId, int type)
        {
            // Type 1 rows are departments and type 2 rows are roles. The order by 机构ID makes the
            // "first" department the one with the lowest id.
            return DataBaseHelper.ExecuteDataTable("select t1.* from FLOW_GROUPS t1, FLOW_USER_ROLE t2 where t1.机构ID = t2.机构ID and t2.用户ID = @id and t1.类型 = @type order by t1.机构ID",
                DbPara.New("id", userId), DbPara.New("type", type)).Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// The signed-in user: who, the contacts, the department (the first) and the roles.
        /// </summary>
        private static object UserInfoOf(string token)
        {
            DataRow user = SignedIn(token);
            // A user with no type 1 group gets depart null; one with several gets the lowest 机构ID.
            DataRow depart = Groups(user["用户ID"], 1).FirstOrDefault();
            return new
            {
                OID = Convert.ToInt32(user["用户ID"]),
                loginName = Cell(user, "工号"),
                fullName = Cell(user, "名称"),
                Email = Cell(user, "email"),
                DDid = Cell(user, "ddid"),
                WXid = Cell(user, "wxid"),
                UserImge = Cell(user, "USERIMGE"),
                Mark = Cell(user, "mark"),
                Phone = Cell(user, "PHONE"),
                pwdSafety = Cell(user, "pwdSafety"),
                depart = depart == null ? null : Group(depart),
                roles = Groups(user["用户ID"], 2).Select(Group).ToList()
            };
        }

        public Message GetUserInfo(string token)
        {
            return Run(() => UserInfoOf(token));
        }

        public Message GetUserInfoPost(Stream requestStream)
        {
            // The token is read from the body's token field.
            return GetUserInfo(Field(Body(requestStream), "token"));
        }

        /// <summary>
        /// The signed-in user's last sign-in: to which system, from where and when.
        /// </summary>
        public Message GetUserLoginInfo(string token)
        {
            return Run(() =>
            {
                DataRow user = SignedIn(token);
                // The newest row by 登录时间 wins, and ID breaks ties between rows with the same time.
                DataRow login = First("select top 1 * from 用户登录记录表 where 用户登录名 = @name order by 登录时间 desc, ID desc", DbPara.New("name", Cell(user, "工号")));
                if (login == null)
                {
                    return Fault("没有登录记录");
                }
                return new
                {
                    loginName = Cell(login, "用户登录名"),
                    userName = Cell(login, "用户名"),
                    client = Cell(login, "系统类型"),
                    referer = Cell(login, "终端"),
                    ip = Cell(login, "IP"),
                    loginTime = Convert.ToDateTime(login["登录时间"]).ToString("yyyy-MM-dd HH:mm:ss")
                };
            });
        }

        /// <summary>
        /// The roles of a user (userNo, the signed-in user when none is given).
        /// </summary>
        public List<DepartRole> GetUserRole(string token, string userNo)
        {
            // The token must be valid even when another user's roles are asked for; this method is
            // not wrapped in Run, so SignedIn's exception reaches the caller.
            DataRow user = SignedIn(token);
            if (!string.IsNullOrWhiteSpace(userNo))
            {
                // A named user is looked up among 正常 users only, and an unknown name throws.
                user = UserByName(userNo);
                if (user == null)
                {
                    throw new Exception("用户不存在：" + userNo);
                }
            }
            return Groups(user["用户ID"], 2).Select(Group).ToList();
        }

        private static object NewPassword(string token, string password, string newPassword)
        {
            DataRow user = SignedIn(token);
            // The old password is checked before the new one is looked at, so a wrong old password
            // is reported even when the new one is empty.
            if (Cell(user, "PASSWORD") != (password ?? ""))
            {
                return Fault("原密码错误");
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                return Fault("新密码不能为空");
            }
            string message;
            // Complexity is enforced only when TokenManager.NeedComplexPassword says so, and
            // IsComplexPassword's message becomes the refusal text.
            if (TokenManager.NeedComplexPassword() && !TokenManager.IsComplexPassword(newPassword, out message))
            {
                return Fault(message);
            }
            // Only the password and lastPwdModifyTime change; the token is left as it is, so the
            // user stays signed in.
            DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set PASSWORD = @password, lastPwdModifyTime = @time where 用户ID = @id",
                DbPara.New("password", newPassword), DbPara.New("time", DateTime.Now), DbPara.New("id", user["用户ID"]));
            return new { success = true };
        }

        public Message ChangePassword(string token, string password, string newPassword)
        {
            return Run(() => NewPassword(token, password, newPassword));
        }

        public Message ChangePasswordPost(Stream requestStream)
        {
            var f = Body(requestStream);
            return ChangePassword(Field(f, "token"), Field(f, "password"), Field(f, "newPassword"));
        }

        public Message ChangePasswordRSA(string token, string password, string newPassword, string keyID)
        {
            // Both passwords are decrypted with the same keyID, and a decryption failure becomes
            // Run's error answer; the key pair is not removed here.
            return Run(() => NewPassword(token, Cryptography.RSADecrypt(password, keyID), Cryptography.RSADecrypt(newPassword, keyID)));
        }

        public Message SetPwdSafety(string token, string safety)
        {
            // This operation answers with its own {status, message} shape instead of Fault's, for
            // invalid tokens as well as for a bad value.
            try
            {
                DataRow user = SignedIn(token);
                int value;
                // Only whole numbers 0 through 9 are accepted: "10", "-1" and "a" are all refused.
                if (!int.TryParse(safety, out value) || value < 0 || value > 9)
                {
                    return Json(new { status = "fail", message = "密码强度应为0-9" });
                }
                // The value is written back as text after parsing, so " 5" would be stored as "5"
                // only if it parsed; int.TryParse accepts surrounding spaces.
                DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set pwdSafety = @safety where 用户ID = @id", DbPara.New("safety", value.ToString()), DbPara.New("id", user["用户ID"]));
                return Json(new { status = "success" });
            }
            catch (Exception ex)
            {
                return Json(new { status = "fail", message = ex.Message });
            }
        }

        /// <summary>
        /// The users of a department (FLOW_GROUPS of type 1 named groupName); with station, those at that
        /// station (the role 站点_ and its name) only.
        /// </summary>
        public List<UserInfo> GetUserInfoByGroupName(string groupName, string station)
        {
            // distinct collapses the repeats that come from a user holding several role rows
            // joined to the same department.
            string sql = @"select distinct t1.用户ID, t1.工号, t1.名称, t1.PHONE, t3.名称 as 部门 from FLOW_USERS t1, FLOW_USER_ROLE t2, FLOW_GROUPS t3
                where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 and t3.名称 = @group and t1.状态 = '正常'";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With station "A", the user must also belong to some group named "站点_A"; the
                // group's type is not checked.
                sql += " and t1.用户ID in (select s1.用户ID from FLOW_USER_ROLE s1, FLOW_GROUPS s2 where s1.机构ID = s2.机构ID and s2.名称 = @station)";
            }
            // The station parameter is always sent, but it matters only when the subquery was
            // appended; a null groupName is sent as "".
            return DataBaseHelper.ExecuteDataTable(sql + " order by t1.用户ID", DbPara.New("group", groupName ?? ""), DbPara.New("station", "站点_" + station)).Rows.Cast<DataRow>()
                .Select(r => new UserInfo { OID = Convert.ToInt32(r["用户ID"]), loginName = Cell(r, "工号"), fullName = Cell(r, "名称"), phone = Cell(r, "PHONE"), depart = Cell(r, "部门") }).ToList();
        }

        public List<UserInfo> GetUserInfoByGroupNamePost(Stream requestStream)
        {
            var f = Body(requestStream);
            return GetUserInfoByGroupName(Field(f, "groupName"), Field(f, "station"));
        }

        /// <summary>
        /// The systems (websites) a user may enter: those whose menus the user's roles are granted.
        /// </summary>
        public Message GetUserSystemList(string loginName, string callback)
        {
            // The user is found by login name alone; no token is asked for here.
            DataRow user = UserByName(loginName);
            if (user == null)
            {
                return Jsonp(callback, Fault("用户不存在：" + loginName));
            }
            // One HasMenu query runs per website, and every listed system gets "true" as the last
            // SystemItem argument.
            var systems = Websites(null).Where(s => HasMenu(user, s.client))
                .Select(s => new SystemItem(s.title, s.client, s.logo, s.homepage, "true")).ToList();
            return Jsonp(callback, systems);
        }

        public Message GetUserSystemListPost(Stream requestStream)
        {
            var f = Body(requestStream);
            return GetUserSystemList(Field(f, "loginName"), Field(f, "callback"));
        }

        #endregion

        #region 网站配置

        private static List<SystemConfig> Websites(string client)
        {
            // A null client lists every website; a non-null one filters on Client. Both are
            // ordered by ID.
            string sql = "select * from CIV_WEBSITES" + (client == null ? "" : " where Client = @client") + " order by ID";
            return DataBaseHelper.ExecuteDataTable(sql, DbPara.New("client", client ?? "")).Rows.Cast<DataRow>().Select(r => new SystemConfig
            {
                id = Convert.ToInt32(r["ID"]),
                client = Cell(r, "Client"),
                title = Cell(r, "Title"),
                subtitle = Cell(r, "SubTitle"),
                logo = Cell(r, "Logo"),
                loginUI = Cell(r, "LoginUI"),
                transpage = Cell(r, "Transpage"),
                bannerLogo = Cell(r, "BannerLogo"),
                bannerType = Cell(r, "BannerType"),
                homepage = Cell(r, "Homepage"),
                loginMethod = Cell(r, "LoginMethod"),
                mapConfigID = r["MapConfigID"] == DBNull.Value ? -1 : Convert.ToInt32(r["MapConfigID"])
            }).ToList();
        }

        private static SystemConfig Website(string client)
        {
            // A blank client throws without querying; when several rows share a client, the one
            // with the lowest ID is used.
            SystemConfig config = string.IsNullOrWhiteSpace(client) ? null : Websites(client).FirstOrDefault();
            if (config == null)
            {
                throw new Exception("系统不存在：" + client);
            }
            return config;
        }

        /// <summary>
        /// The menus of a client as a tree (the nodes whose parent is not among them are its roots), those
        /// granted to the roles of the token's user; all when all is asked for.
        /// </summary>
        private static List<MenuInfo> Menus(string client, DataRow user, bool all)
        {
            // PARENTID -2 marks the map components that GetMapComponentInfo serves, so they are
            // kept out of the menu tree.
            string sql = "select * from SYSMENUTREE t where t.VISIBLE = @client and t.PARENTID <> -2";
            if (!all)
            {
                // Without all, only nodes granted through SYSPURVIEW to groups the user belongs to
                // are kept.
                sql += @" and t.NODEID in (select t2.RESID from SYSPURVIEW t2, FLOW_GROUPS t3, FLOW_USER_ROLE t4
                    where t2.ROLECODE = t3.编码 and t3.机构ID = t4.机构ID and t4.用户ID = @id)";
            }
            // With no user the id parameter is -1; it only matters when the grant filter was
            // appended. The ORDERID, NODEID order also fixes the order of each children list.
            var nodes = DataBaseHelper.ExecuteDataTable(sql + " order by t.ORDERID, t.NODEID", DbPara.New("client", client ?? ""), DbPara.New("id", user == null ? -1 : user["用户ID"]))
                .Rows.Cast<DataRow>().Select(r => new MenuInfo
                {
                    id = Cell(r, "NODEID"),
                    parentId = Cell(r, "PARENTID"),
                    label = Cell(r, "NODENAME"),
                    icon = Cell(r, "DEFAULTIMGURL"),
                    url = Cell(r, "PAGEURL"),
                    config = Cell(r, "CONFIG"),
                    children = new List<MenuInfo>()
                }).ToList();
            // Each node is attached to the first node whose id equals its parentId, which makes
            // this loop quadratic in the node count.
            foreach (MenuInfo node in nodes)
            {
                MenuInfo parent = nodes.FirstOrDefault(n => n.id == node.parentId);
                if (parent != null)
                {
                    parent.children.Add(node);
                }
            }
            // Any node whose parent is absent from the list becomes a root. For example, a granted
            // node 11 whose parent 10 is not granted is returned at the top level.
            return nodes.Where(n => !nodes.Any(p => p.id == n.parentId)).ToList();
        }

        private static MapSolution MapSolutionOf(DataRow r)
        {
            return new MapSolution
            {
                id = Convert.ToInt32(r["ID"]),
                title = Cell(r, "Title"),
                configJSON = Cell(r, "ConfigJSON"),
                glUserList = Cell(r, "关联用户"),
                mapServerName = Cell(r, "MapServerName")
            };
        }

        private static MapSolution MapOf(SystemConfig config)
        {
            // A mapConfigID of -1 matches no row, so MapOf gives null.
            DataRow r = First("select * from CIV_MAPCONFIGS where ID = @id", DbPara.New("id", config.mapConfigID));
            return r == null ? null : MapSolutionOf(r);
        }

        /// <summary>
        /// A website's settings, its map, and (with a signed-in user, or all asked for) its menus and
        /// map components.
        /// </summary>
        public Message GetWebSiteConfig(string client, string token, string isShowAllMenu)
        {
            return Run(() => WebSiteConfigs(client, token, isShowAllMenu));
        }

        /// <summary>
        /// The list GetWebSiteConfig answers (041's portal reads it as the main system's); throws what it answers as an error.
        /// </summary>
        public List<JObject> WebSiteConfigs(string client, string token, string isShowAllMenu)
        {
            SystemConfig config = Website(client);
            // Only "true", in any case, shows all menus; any other value, or none, filters by the
            // user.
            bool all = string.Equals(isShowAllMenu, "true", StringComparison.OrdinalIgnoreCase);
            // A blank token means no user, while a non-blank invalid token throws through SignedIn
            // and the whole call becomes an error.
            DataRow user = string.IsNullOrWhiteSpace(token) ? null : SignedIn(token);
            JObject site = JObject.FromObject(config);
            // The cast to object lets ?? choose between a MapSolution and an empty JObject, so map
            // is {} when there is no map.
            site["map"] = JToken.FromObject((object)MapOf(config) ?? new JObject());
            // Without a user and without all, menus is an empty list; with all, every menu of the
            // client is listed, whoever the user is.
            site["menus"] = JToken.FromObject(user == null && !all ? new List<MenuInfo>() : Menus(client, user, all));
            return new List<JObject> { site };
        }

        /// <summary>
        /// A website's settings and map, as its login page starts from them.
        /// </summary>
        public Message GetConfig(string client)
        {
            return Run(() =>
            {
                SystemConfig config = Website(client);
                JObject site = JObject.FromObject(config);
                site["map"] = JToken.FromObject((object)MapOf(config) ?? new JObject());
                return site;
            });
        }

        public List<MenuInfo> GetMenuInfo(string client, string token)
        {
            // Always filtered by the grants of the token's user, and an invalid token throws.
            return Menus(client, SignedIn(token), false);
        }

        /// <summary>
        /// The map components (UI resources) of a kind of client (1 pc, 2 pad; 3 are both's) granted to
        /// the roles of the token's user.
        /// </summary>
        public List<MapComponent> GetMapComponentInfo(string client, string token)
        {
            DataRow user = SignedIn(token);
            // VISIBLE must equal the client or '3', so client "1" gets the pc components and the
            // shared ones.
            return DataBaseHelper.ExecuteDataTable(@"select * from SYSMENUTREE t where t.PARENTID = -2 and (t.VISIBLE = @client or t.VISIBLE = '3')
                and t.NODEID in (select t2.RESID from SYSPURVIEW t2, FLOW_GROUPS t3, FLOW_USER_ROLE t4 where t2.ROLECODE = t3.编码 and t3.机构ID = t4.机构ID and t4.用户ID = @id)
                order by t.ORDERID, t.NODEID", DbPara.New("client", client ?? ""), DbPara.New("id", user["用户ID"])).Rows.Cast<DataRow>().Select(r => new MapComponent
            {
                id = Cell(r, "NODEID"),
                label = Cell(r, "NODENAME"),
                icon = Cell(r, "DEFAULTIMGURL"),
                imageUrl = Cell(r, "DEFAULTIMGURL"),
                url = Cell(r, "PAGEURL").StartsWith("href:") ? Cell(r, "PAGEURL").Substring("href:".Length) : Cell(r, "PAGEURL"),
                config = Cell(r, "CONFIG"),
                left = Cell(r, "LEFT"),
                top = Cell(r, "TOP"),
                right = Cell(r, "RIGHT"),
                bottom = Cell(r, "BOTTOM")
            }).ToList();
        }

        /// <summary>
        /// A menu's settings (CONFIG): by its id, or by its client and page url; empty for none.
        /// </summary>
        public string GetMenuConfig(string client, string url, string id)
        {
            // A non-blank id takes precedence; otherwise the first row matching both the client
            // and the exact PAGEURL is used.
            DataRow menu = !string.IsNullOrWhiteSpace(id)
                ? First("select CONFIG from SYSMENUTREE where NODEID = @id", DbPara.New("id", id))
                : First("select CONFIG from SYSMENUTREE where VISIBLE = @client and PAGEURL = @url", DbPara.New("client", client ?? ""), DbPara.New("url", url ?? ""));
            // No matching menu, or a NULL CONFIG, gives "".
            return menu == null ? "" : Cell(menu, "CONFIG");
        }

        public SystemConfig SystemConfig(string client)
        {
            return Website(client);
        }

        public List<SystemConfig> SystemConfigs()
        {
            return Websites(null);
        }

        private static DbPara[] WebsiteParas(SystemConfig c)
        {
            // The id parameter serves the update; the insert statement does not reference @id. A
            // negative mapConfigID is written as NULL.
            return new[]
            {
                DbPara.New("client", c.client), DbPara.New("title", c.title ?? ""), DbPara.New("subtitle", c.subtitle ?? ""), DbPara.New("logo", c.logo ?? ""),
                DbPara.New("loginUI", c.loginUI ?? ""), DbPara.New("transpage", c.transpage ?? ""), DbPara.New("bannerLogo", c.bannerLogo ?? ""),
                DbPara.New("bannerType", c.bannerType ?? ""), DbPara.New("homepage", c.homepage ?? ""), DbPara.New("loginMethod", c.loginMethod ?? ""),
                DbPara.New("mapConfigID", c.mapConfigID < 0 ? (object)DBNull.Value : c.mapConfigID), DbPara.New("id", c.id)
            };
        }

        public Message AddSystemConfig(Stream stream)
        {
            return Run(() =>
            {
                SystemConfig config = BodyAs<SystemConfig>(stream);
                if (config == null || string.IsNullOrWhiteSpace(config.client))
                {
                    return Fault("系统标识不能为空");
                }
                // The client must be unique, and this is checked before inserting.
                if (Websites(config.client).Count > 0)
                {
                    return Fault("系统已存在：" + config.client);
                }
                DataBaseHelper.ExecuteNonQuery(@"insert into CIV_WEBSITES (Client, Title, SubTitle, Logo, LoginUI, Transpage, BannerLogo, BannerType, Homepage, LoginMethod, MapConfigID)
                    values (@client, @title, @subtitle, @logo, @loginUI, @transpage, @bannerLogo, @bannerType, @homepage, @loginMethod, @mapConfigID)", WebsiteParas(config));
                // The new row's id is read back by its client, which the check above made unique.
                return new { success = true, id = Websites(config.client)[0].id };
            });
        }

        public Message ModifySystemConfig(Stream stream)
        {
            return Run(() =>
            {
                SystemConfig config = BodyAs<SystemConfig>(stream);
                // The body's id must name an existing row before anything else is checked.
                if (config == null || First("select ID from CIV_WEBSITES where ID = @id", DbPara.New("id", config.id)) == null)
                {
                    return Fault("系统配置不存在");
                }
                // The client may stay the same or change, but it may not become one that another
                // website's row already uses.
                if (string.IsNullOrWhiteSpace(config.client) || Websites(config.client).Any(w => w.id != config.id))
                {
                    return Fault("系统标识为空或已被使用：" + config.client);
                }
                DataBaseHelper.ExecuteNonQuery(@"update CIV_WEBSITES set Client = @client, Title = @title, SubTitle = @subtitle, Logo = @logo, LoginUI = @loginUI, Transpage = @transpage,
                    BannerLogo = @bannerLogo, BannerType = @bannerType, Homepage = @homepage, LoginMethod = @loginMethod, MapConfigID = @mapConfigID where ID = @id", WebsiteParas(config));
                return new { success = true };
            });
        }

        public Message DeleteSystemConfig(string id)
        {
            return Run(() =>
            {
                // A null id is sent as "", which finds no row, so the call is refused.
                if (First("select ID from CIV_WEBSITES where ID = @id", DbPara.New("id", id ?? "")) == null)
                {
                    return Fault("系统配置不存在：" + id);
                }
                DataBaseHelper.ExecuteNonQuery("delete from CIV_WEBSITES where ID = @id", DbPara.New("id", id));
                return new { success = true };
            });
        }

        #endregion

        #region 地图方案

        /// <summary>
        /// The map solutions: one by its id, or those of a user (关联用户), or all.
        /// </summary>
        public List<MapSolution> FetchMapSolutions(string id, string userID)
        {
            // A non-blank id takes precedence over userID; with neither given, every solution is
            // listed.
            string sql = "select * from CIV_MAPCONFIGS";
            if (!string.IsNullOrWhiteSpace(id))
            {
                sql += " where ID = @id";
            }
            else if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += " where 关联用户 like @user";
            }
            // 关联用户 matches only where the id has a comma on both sides: a list stored as ",3,5,8,"
            // matches userID 5, while ",15," does not match 5.
            return DataBaseHelper.ExecuteDataTable(sql + " order by ID", DbPara.New("id", id ?? ""), DbPara.New("user", "%," + userID + ",%"))
                .Rows.Cast<DataRow>().Select(MapSolutionOf).ToList();
        }

        private static DbPara[] MapParas(MapSolution s)
        {
            return new[]
            {
                DbPara.New("title", s.title), DbPara.New("config", s.configJSON ?? ""), DbPara.New("users", s.glUserList ?? ""),
                DbPara.New("server", s.mapServerName ?? ""), DbPara.New("id", s.id)
            };
        }

        public Message AddMapSolutionPost(Stream stream)
        {
            return Run(() =>
            {
                MapSolution solution = BodyAs<MapSolution>(stream);
                if (solution == null || string.IsNullOrWhiteSpace(solution.title))
                {
                    return Fault("地图方案名称不能为空");
                }
                return new { success = true, id = AddMap(solution) };
            });
        }

        private static long AddMap(MapSolution solution)
        {
            DataBaseHelper.ExecuteNonQuery("insert into CIV_MAPCONFIGS (Title, ConfigJSON, 关联用户, MapServerName) values (@title, @config, @users, @server)", MapParas(solution));
            // The new row's id is taken as the largest ID carrying this title right after the
            // insert.
            return Convert.ToInt64(DataBaseHelper.ExecuteScalar("select max(ID) from CIV_MAPCONFIGS where Title = @title", DbPara.New("title", solution.title)));
        }

        public Message ModifyMapSolutionPost(Stream stream)
        {
            return Run(() =>
            {
                MapSolution solution = BodyAs<MapSolution>(stream);
                // Existence is checked by id before the title, so a missing solution is reported
                // first.
                if (solution == null || First("select ID from CIV_MAPCONFIGS where ID = @id", DbPara.New("id", solution.id)) == null)
                {
                    return Fault("地图方案不存在");
                }
                if (string.IsNullOrWhiteSpace(solution.title))
                {
                    return Fault("地图方案名称不能为空");
                }
                DataBaseHelper.ExecuteNonQuery("update CIV_MAPCONFIGS set Title = @title, ConfigJSON = @config, 关联用户 = @users, MapServerName = @server where ID = @id", MapParas(solution));
                return new { success = true };
            });
        }

        public Message DelMapSolution(string id)
        {
            return Run(() =>
            {
                if (First("select ID from CIV_MAPCONFIGS where ID = @id", DbPara.New("id", id ?? "")) == null)
                {
                    return Fault("地图方案不存在：" + id);
                }
                DataBaseHelper.ExecuteNonQuery("delete from CIV_MAPCONFIGS where ID = @id", DbPara.New("id", id));
                return new { success = true };
            });
        }

        /// <summary>
        /// Imports a map's settings (MapConfig) as a map solution named after its map service; answers the
        /// new solution's id.
        /// </summary>
        public string MapConfigImport(Stream requestStream)
        {
            string text;
            using (var reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                // The body is kept as raw text so the very same text is stored as ConfigJSON, not
                // a reserialized MapConfig.
                text = reader.ReadToEnd();
            }
            MapConfig config;
            try
            {
                config = JsonConvert.DeserializeObject<MapConfig>(text);
            }
            catch (JsonException)
            {
                // Malformed JSON and an empty body both leave config null and get the same
                // exception; it propagates, since this method is not wrapped in Run.
                config = null;
            }
            if (config == null)
            {
                throw new Exception("地图配置格式错误");
            }
            // Without a mapServerName the solution is titled 导入方案.
            string title = string.IsNullOrWhiteSpace(config.mapServerName) ? "导入方案" : config.mapServerName;
            return AddMap(new MapSolution { title = title, configJSON = text, glUserList = "", mapServerName = config.mapServerName }).ToString();
        }

        #endregion

        #region 验证码与密钥

        private static string CaptchaFolder
        {
            // The folder is CityTemp/<solution name>/Captcha and is combined anew on every read.
            get { return Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "Captcha"); }
        }

        /// <summary>
        /// A new captcha: four letters and digits drawn into a GIF under CityTemp/&lt;solution&gt;/Captcha/,
        /// the code kept two minutes under its file's name; answers the file's name.
        /// </summary>
        private static string NewCaptcha()
        {
            // 32 characters with 4 picks give 32^4 = 1,048,576 possible codes.
            const string letters = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
            // The same Random instance draws both the code and the noise lines.
            var random = new Random();
            string code = new string(Enumerable.Range(0, 4).Select(i => letters[random.Next(letters.Length)]).ToArray());
            string name = Guid.NewGuid().ToString("N") + ".gif";
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(CaptchaFolder);
            using (var image = new Bitmap(60, 22))
            using (Graphics g = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold))
            {
                g.Clear(Color.White);
                // Twenty silver lines with random ends inside the 60×22 image are drawn before the
                // text, so the text lies on top of them.
                for (int i = 0; i < 20; i++)
                {
                    g.DrawLine(Pens.Silver, random.Next(60), random.Next(22), random.Next(60), random.Next(22));
                }
                g.DrawString(code, font, Brushes.RoyalBlue, 2, 2);
                using (var gif = new MemoryStream())
                {
                    // The image is encoded into memory first, and only then written to the file.
                    image.Save(gif, ImageFormat.Gif);
                    File.WriteAllBytes(Path.Combine(CaptchaFolder, name), gif.ToArray());
                }
            }
            // The code is cached under "Captcha_" plus the file name for two minutes; the name
            // returned below is the key for checking it.
            CityServer.Lawer.Redis.Cache.InsertT("Captcha_" + name, code, DateTime.Now.AddMinutes(2));
            return name;
        }

        public string GetCaptcha()
        {
            return NewCaptcha();
        }

        public Message RefreshCode()
        {
            return Run(() => new { success = true, fileName = NewCaptcha() });
        }

        /// <summary>
        /// The QR code (PNG) of a target address.
        /// </summary>
        public Message GetCode(string source, string target, string pwd)
        {
            if (string.IsNullOrWhiteSpace(target))
            {
                // A blank target is answered with the JSON error shape instead of an image.
                return Json(Fault("目标地址不能为空"));
            }
            // Error-correction level M, and 5 pixels per module in the PNG.
            using (var generator = new QRCoder.QRCodeGenerator())
            using (QRCoder.QRCodeData data = generator.CreateQrCode(target, QRCoder.QRCodeGenerator.ECCLevel.M))
            {
                byte[] png = new QRCoder.PngByteQRCode(data).GetGraphic(5);
                // The MemoryStream is handed to the response undisposed, because WCF reads it
                // after this method returns.
                return WebOperationContext.Current.CreateStreamResponse(new MemoryStream(png), "image/png");
            }
        }

        /// <summary>
        /// A key pair for an encrypted sign-in: its id and public key.
        /// </summary>
        public Message GenerateRSAKey()
        {
            return Run(() =>
            {
                // keyID is a fresh GUID in 32 hex digits; the sign-in and password calls later
                // pass it back with their encrypted fields.
                string keyID = Guid.NewGuid().ToString("N");
                return new { keyID = keyID, publicKey = Cryptography.GetRSAPublicKey(keyID) };
            });
        }

        /// <summary>
        /// Drops the oldest key pairs so that at most max remain; answers how many were dropped.
        /// </summary>
        public int ClearRSAKeys(int max)
        {
            // drop is the count minus max, never below zero, and a negative max counts as 0. With
            // 120 keys and max 100, 20 are dropped; with max 150, none are.
            int drop = Math.Max(0, Cryptography.KeyIDs.Count - Math.Max(0, max));
            // The first drop entries of KeyIDs are the ones taken, and ToList copies them so that
            // removing entries inside the loop is allowed.
            foreach (string keyID in Cryptography.KeyIDs.Take(drop).ToList())
            {
                // UseExistingKey opens the container only if it already exists; setting
                // PersistKeyInCsp to false and calling Clear then removes it from the key store.
                var param = new System.Security.Cryptography.CspParameters { KeyContainerName = keyID, Flags = System.Security.Cryptography.CspProviderFlags.UseExistingKey };
                try
                {
                    using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(param))
                    {
                        rsa.PersistKeyInCsp = false;
                        rsa.Clear();
                    }
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                }
                // The id leaves the list even when its container was missing and the
                // CryptographicException above was ignored.
                Cryptography.KeyIDs.Remove(keyID);
            }
            // The answer is the planned count, including any ids whose container no longer
            // existed.
            return drop;
        }

        #endregion

        #region 测试与配置

        public Message Test()
        {
            // The answer carries the current server time, so each call shows the service answering
            // now.
            return Json(new { success = true, message = "CityServer.Services", time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
        }

        public Message TestEmpty()
        {
            // Because Json sends strings as they stand, this answers with an empty body.
            return Json("");
        }

        /// <summary>
        /// Whether the services are up, as the data dictionary's node key lists what to check.
        /// </summary>
        public string TestConnect(string key)
        {
            // The answer is the text "true" or "false", not JSON.
            return new TestConnectOper().Connected(key) ? "true" : "false";
        }

        public Message ReLoadAllConfig()
        {
            return Run(() =>
            {
                // Reloads every configuration cache; an exception from the reload becomes Run's
                // error answer.
                ReLoadCache.ReLoadAllConfig();
                return new { success = true };
            });
        }

        #endregion
    }
}
