// Route of the HTTP stand-in: the organisation platform that 043's SyncCompanyGroupsAndUsers reads at the address the
// data dictionary's 组织机构同步接口配置 gives (url, reached through the web.config defaultProxy, 127.0.0.1:8121): a token
// for the client (POST /hdl/oauth/v1.0/access.json, {client_id, client_secret}: the secret the upper-case hex SHA-256
// of the client id, "$" and the key), then with it the department tree (/hdl/uniwater/v1.0/dep/tree.json) and the
// users (/hdl/uniwater/v1.0/user/list.json), each {Code, Message, Response}. A wrong secret gets no token, a wrong
// token Code 1 with the reason in Message.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway OrgSync(string clientId, string key, JArray departments, JArray users)
        {
            string token = "t" + Guid.NewGuid().ToString("N");
            string secret;
            using (var sha = SHA256.Create())
                secret = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(clientId + "$" + key)).Select(b => b.ToString("X2")));
            Func<string, JArray, string> answer = (body, list) => (string)JObject.Parse(body)["access_token"] == token
                ? new JObject { ["Code"] = 0, ["Message"] = "", ["Response"] = list }.ToString()
                : new JObject { ["Code"] = 1, ["Message"] = "token无效" }.ToString();
            return Route("/hdl/oauth/v1.0/access.json", (context, p, body) =>
                {
                    JObject request = JObject.Parse(body);
                    return (string)request["client_id"] == clientId && (string)request["client_secret"] == secret
                        ? new JObject { ["access_token"] = token, ["expires_in"] = "7200", ["token_type"] = "bearer" }.ToString()
                        : new JObject { ["error"] = "invalid_client" }.ToString();
                })
                .Route("/hdl/uniwater/v1.0/dep/tree.json", (context, p, body) => answer(body, departments))
                .Route("/hdl/uniwater/v1.0/user/list.json", (context, p, body) => answer(body, users));
        }
    }
}
