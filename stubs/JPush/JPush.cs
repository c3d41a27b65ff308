// Stand-in for the JPush push SDK (cn.jpush.api), which no registry here serves. Only what
// 317_VelmeTec's MobilePushHelper calls: a client that sends a payload (platform, audience by
// registration id, a custom message) as JSON to the push API's v3/push, with basic
// authentication by the app key and master secret, and hands back the reply. The appSettings key
// "JPushApiUrl" (an http URL, e.g. the HTTP stand-in on 127.0.0.1) is where the API is.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using cn.jpush.api.push.mode;
using Newtonsoft.Json.Linq;

namespace cn.jpush.api
{
    public class JPushClient
    {
        private readonly string appKey;
        private readonly string masterSecret;

        public JPushClient(string appKey, string masterSecret)
        {
            this.appKey = appKey;
            this.masterSecret = masterSecret;
        }

        public MessageResult SendPush(PushPayload payload)
        {
            string api = ConfigurationManager.AppSettings["JPushApiUrl"];
            if (string.IsNullOrEmpty(api))
            {
                throw new ConfigurationErrorsException("JPushApiUrl is not set");
            }
            var request = (HttpWebRequest)WebRequest.Create(api.TrimEnd('/') + "/v3/push");
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(appKey + ":" + masterSecret));
            byte[] body = Encoding.UTF8.GetBytes(payload.ToJson());
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new MessageResult(reader.ReadToEnd());
            }
        }
    }

    /// <summary>
    /// The push API's answer (sendno and msg_id); ToString gives it as sent.
    /// </summary>
    public class MessageResult
    {
        private readonly string text;

        public MessageResult(string text)
        {
            this.text = text;
            var jo = JObject.Parse(text);
            sendno = (string)jo["sendno"];
            msg_id = (string)jo["msg_id"];
        }

        public string sendno;
        public string msg_id;

        public override string ToString()
        {
            return text;
        }
    }
}

namespace cn.jpush.api.push.mode
{
    public class PushPayload
    {
        public Platform platform;
        public Audience audience;
        public Message message;

        public string ToJson()
        {
            var jo = new JObject();
            jo["platform"] = new JArray(platform.names);
            jo["audience"] = new JObject { ["registration_id"] = new JArray(audience.registrationIds) };
            if (message != null)
            {
                jo["message"] = new JObject { ["msg_content"] = message.msg_content, ["title"] = message.title };
            }
            return jo.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    public class Platform
    {
        internal string[] names;

        public static Platform android()
        {
            return new Platform { names = new[] { "android" } };
        }
    }

    public class Audience
    {
        internal string[] registrationIds;

        public static Audience s_registrationId(params string[] ids)
        {
            return new Audience { registrationIds = ids };
        }
    }

    public class Message
    {
        public string msg_content;
        public string title;

        public static Message content(string content)
        {
            return new Message { msg_content = content };
        }
    }
}

namespace cn.jpush.api.push.notification
{
    public class AndroidNotification
    {
        public string title, alert, intent, channelId;
        public int priority;

        public AndroidNotification setTitle(string value) { title = value; return this; }
        public AndroidNotification setAlert(string value) { alert = value; return this; }
        public AndroidNotification setIntent(string value) { intent = value; return this; }
        public AndroidNotification setChannelId(string value) { channelId = value; return this; }
        public AndroidNotification setPriority(int value) { priority = value; return this; }
    }
}
