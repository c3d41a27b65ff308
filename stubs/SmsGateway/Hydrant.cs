// Route of the HTTP stand-in: the hydrant platform that 012's renmevex/SyncHydrantData reads
// (ConfCenter/<solution>/DataSync/renmevex.json, under /hydrant/). token answers an access token for the
// user name and password the test gives (else an error); api, called with that token as a bearer and in
// api_params, answers the test's hydrants' current values (ret_code 0), else ret_code 401.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway Hydrant(string userName, string password, IList<JObject> hydrants)
        {
            var tokens = new HashSet<string>();
            return Route("/hydrant/", (context, p, body) =>
            {
                JObject request = JObject.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body);
                if (context.Request.Url.AbsolutePath.EndsWith("/token"))
                {
                    if ((string)request["username"] != userName || (string)request["password"] != password)
                        return new JObject { ["error"] = "invalid_grant" }.ToString();
                    string token = Guid.NewGuid().ToString("N");
                    lock (tokens) tokens.Add(token);
                    return new JObject { ["access_token"] = token, ["token_type"] = "Bearer" }.ToString();
                }
                string given = (string)request.SelectToken("api_params.token") ?? "";
                lock (tokens)
                    if (!tokens.Contains(given) || context.Request.Headers["Authorization"] != "Bearer " + given)
                        return new JObject { ["ret_code"] = "401", ["ret_info"] = "token invalid" }.ToString();
                return new JObject { ["ret_code"] = "0", ["ret_info"] = "ok", ["ret_data"] = new JArray(hydrants) }.ToString();
            });
        }
    }
}
