// Route of the HTTP stand-in for the single sign-on service that 026's QDProject/SingleLogin signs in by (the data dictionary's
// 单点登陆对接配置/IP, client_id, client_secret): under /bam-protocol-service/oauth2/, POST getToken?client_id=&client_secret=
// &code=&grant_type=authorization_code gives an access token for a code the test gave to that client (errcode and msg else);
// getUserInfo?access_token=&client_id= the login name of that token's user.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers the client id and secret given, and sign-in codes (code → login name).</summary>
        public SmsGateway OAuthLogin(string clientId, string secret, IDictionary<string, string> codes)
        {
            return Route("/bam-protocol-service/oauth2/", (context, p, body) =>
            {
                string user;
                if (context.Request.Url.AbsolutePath.EndsWith("/getToken"))
                {
                    if (p["client_id"] != clientId || p["client_secret"] != secret)
                        return new JObject { ["errcode"] = "40001", ["msg"] = "客户端认证失败" }.ToString();
                    if (p["grant_type"] != "authorization_code" || !codes.TryGetValue(p["code"] ?? "", out user))
                        return new JObject { ["errcode"] = "40029", ["msg"] = "授权码无效" }.ToString();
                    return new JObject { ["access_token"] = "at-" + p["code"], ["expires_in"] = "7200", ["uid"] = user }.ToString();
                }
                string token = p["access_token"] ?? "";
                if (p["client_id"] != clientId || !token.StartsWith("at-") || !codes.TryGetValue(token.Substring(3), out user))
                    return new JObject { ["errcode"] = "40014", ["msg"] = "令牌无效" }.ToString();
                return new JObject { ["loginName"] = user, ["spRoleList"] = new JArray() }.ToString();
            });
        }
    }
}
