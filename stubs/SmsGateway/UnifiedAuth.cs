// Route of the HTTP stand-in for the unified sign-in platform whose tokens 026's GetTokenByThreeTokenForEldeTor exchanges
// for the program's own (the data dictionary's 通用配置/统一平台IP): POST /auth-api/oauth2/accessCheck?token=&type=user
// with the token as its Bearer authorization answers the user name the test gave to that token, an empty one else.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers the user name of each token given (token → user name).</summary>
        public SmsGateway UnifiedAuth(IDictionary<string, string> users)
        {
            return Route("/auth-api/oauth2/accessCheck", (context, p, body) =>
            {
                string user;
                if (p["type"] != "user" || context.Request.Headers["Authorization"] != "Bearer " + p["token"] || !users.TryGetValue(p["token"] ?? "", out user))
                    user = "";
                return new JObject { ["username"] = user }.ToString();
            });
        }
    }
}
