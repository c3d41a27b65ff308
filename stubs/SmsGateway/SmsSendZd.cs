// Route of the HTTP stand-in: the SMS platform that 011's SendOutMessage and SendMessage post to by its own
// host name (POST /api/SmsSend/zd/{timestamp}/{signature} with the JSON {appid, message, phone, isp}); the app
// reaches it through its proxy setting (web.config defaultProxy, 127.0.0.1:8121), so the test starts the
// stand-in with the prefix http://*:8121/. The signature is the MD5 (lower-case hex) of the platform's secret
// followed by the timestamp. It keeps each message it takes and answers ReqType 200; a wrong signature, a
// number that is not a mobile number or an empty text get ReqType 400 and the reason in RequestMsg.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> smsSendZd = new List<KeyValuePair<string, string>>();

        /// <summary>The messages taken, each its phone number and text.</summary>
        public List<KeyValuePair<string, string>> SmsSendZdReceived
        {
            get { lock (smsSendZd) return new List<KeyValuePair<string, string>>(smsSendZd); }
        }

        public SmsGateway SmsSendZd(string secret)
        {
            return Route("/api/SmsSend/zd/", (context, p, body) =>
            {
                string[] segments = context.Request.Url.AbsolutePath.Substring("/api/SmsSend/zd/".Length).Split('/');
                string reason = null;
                JObject message = JObject.Parse(body);
                string phone = (string)message["phone"], text = (string)message["message"];
                if (segments.Length != 2 || segments[1] != Md5(secret + segments[0])) reason = "签名错误";
                else if (!Regex.IsMatch(phone ?? "", @"^1\d{10}$")) reason = "手机号码格式错误";
                else if (string.IsNullOrEmpty(text)) reason = "短信内容为空";
                if (reason != null)
                    return new JObject { ["ReqType"] = 400, ["RequestMsg"] = reason }.ToString();
                lock (smsSendZd) smsSendZd.Add(new KeyValuePair<string, string>(phone, text));
                return new JObject { ["ReqType"] = 200, ["RequestMsg"] = "发送成功", ["ResultObj"] = 1 }.ToString();
            });
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text))) hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
