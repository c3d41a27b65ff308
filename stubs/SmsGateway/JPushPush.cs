// Route of the HTTP stand-in for the push API that the JPush SDK stand-in (stubs/JPush) posts to
// (POST <JPushApiUrl>/v3/push, JSON: platform, audience.registration_id, message.msg_content and
// title, basic authentication by app key and master secret). With the app key and secret the test
// gives, it keeps each push (title, content, registration ids) and answers its sendno and msg_id;
// other credentials get the API's authentication error (401, code 1004).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class Push
        {
            public string Title, Content;
            public string[] RegistrationIds;
        }

        public SmsGateway JPush(string pathPrefix, string appKey, string masterSecret, List<Push> pushes)
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(appKey + ":" + masterSecret));
            return Route(pathPrefix, (context, parameters, body) =>
            {
                if (context.Request.Headers["Authorization"] != expected)
                {
                    context.Response.StatusCode = 401;
                    return "{\"error\":{\"code\":1004,\"message\":\"Authen failed\"}}";
                }
                JObject payload = JObject.Parse(body);
                var push = new Push
                {
                    Title = (string)payload["message"]?["title"],
                    Content = (string)payload["message"]?["msg_content"],
                    RegistrationIds = payload["audience"]["registration_id"].Select(id => (string)id).ToArray()
                };
                int id;
                lock (pushes)
                {
                    pushes.Add(push);
                    id = pushes.Count;
                }
                return "{\"sendno\":\"0\",\"msg_id\":\"" + id + "\"}";
            });
        }
    }
}
