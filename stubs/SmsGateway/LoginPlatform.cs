// Route of the HTTP stand-in: a platform read after signing in (a session cookie) that 012's normeno
// and dongxihu water level jobs read (ConfCenter/<solution>/DataSync/<source>.json, under /login/).
// login sets a session cookie for the user name and password the test gives (code 0, else code 1);
// with that cookie, users?name= answers the users whose name holds the name, use?name=&year=&month=
// their readings of that month (root), and any other path the values the test gives for it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class LoginData
        {
            public string UserName, Password;
            public List<JObject> Users = new List<JObject>();
            public List<JObject> Uses = new List<JObject>();
            public Dictionary<string, JObject> Pages = new Dictionary<string, JObject>();
        }

        public SmsGateway LoginPlatform(LoginData data)
        {
            var sessions = new HashSet<string>();
            return Route("/login/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Split('/').Last();
                if (method == "login")
                {
                    JObject request = JObject.Parse(body);
                    if ((string)request["username"] != data.UserName || (string)request["password"] != data.Password)
                        return new JObject { ["code"] = "1", ["msg"] = "用户名或密码错误" }.ToString();
                    string session = Guid.NewGuid().ToString("N");
                    lock (sessions) sessions.Add(session);
                    context.Response.Headers.Add("Set-Cookie", "SESSION=" + session + "; Path=/");
                    return new JObject { ["code"] = "0", ["msg"] = "ok" }.ToString();
                }
                string cookie = context.Request.Headers["Cookie"] ?? "";
                lock (sessions)
                    if (!cookie.StartsWith("SESSION=") || !sessions.Contains(cookie.Substring("SESSION=".Length)))
                        return new JObject { ["success"] = "false", ["message"] = "未登录" }.ToString();
                string name = p["name"] ?? "";
                if (method == "users")
                {
                    var users = data.Users.Where(u => ((string)u["userName"]).Contains(name)).ToList();
                    return new JObject { ["success"] = "true", ["message"] = "", ["total"] = users.Count.ToString(), ["data"] = new JArray(users) }.ToString();
                }
                if (method == "use")
                    return new JObject { ["root"] = new JArray(data.Uses.Where(u => ((string)u["userName"]).Contains(name) && ((DateTime)u["readDate"]).Year.ToString() == p["year"] && ((DateTime)u["readDate"]).Month.ToString() == p["month"])) }.ToString();
                JObject page;
                return data.Pages.TryGetValue(method, out page) ? page.ToString() : new JObject().ToString();
            });
        }
    }
}
