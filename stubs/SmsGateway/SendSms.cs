// Route of the HTTP stand-in: the SMS platform that 044's SendMessage posts to at the fixed address its code
// names (POST /sendSms with the JSON {cust_code, content, sign, destMobiles}); the app reaches it through its
// proxy setting (web.config defaultProxy, 127.0.0.1:8121), so the test starts the stand-in with the prefix
// http://*:8121/. The sign is the MD5 (upper-case hex) of the content followed by the account's password. It
// keeps each message it takes and answers respCode "0" with a result a number; an unknown account or a wrong
// sign gets respCode "1", a number that is not a mobile number respCode "2", each with the reason in respMsg.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> sendSms = new List<KeyValuePair<string, string>>();

        /// <summary>The messages taken, each its numbers (comma-separated) and text.</summary>
        public List<KeyValuePair<string, string>> SendSmsReceived
        {
            get { lock (sendSms) return new List<KeyValuePair<string, string>>(sendSms); }
        }

        public SmsGateway SendSms(string account, string password)
        {
            return Route("/sendSms", (context, p, body) =>
            {
                JObject message = JObject.Parse(body);
                string content = (string)message["content"] ?? "", mobiles = (string)message["destMobiles"] ?? "";
                string sign;
                using (var md5 = MD5.Create())
                    sign = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(content + password)).Select(b => b.ToString("X2")));
                if ((string)message["cust_code"] != account || (string)message["sign"] != sign)
                    return new JObject { ["status"] = "failed", ["respCode"] = "1", ["respMsg"] = "账号或签名错误" }.ToString();
                if (!Regex.IsMatch(mobiles, @"^1\d{10}(,1\d{10})*$"))
                    return new JObject { ["status"] = "failed", ["respCode"] = "2", ["respMsg"] = "号码格式错误" }.ToString();
                lock (sendSms) sendSms.Add(new KeyValuePair<string, string>(mobiles, content));
                var result = new JArray(mobiles.Split(',').Select((m, i) => new JObject { ["msgid"] = sendSms.Count + "-" + i, ["mobile"] = m, ["code"] = "0", ["msg"] = "提交成功", ["chargeNum"] = "1" }));
                return new JObject { ["uid"] = "", ["status"] = "success", ["respCode"] = "0", ["respMsg"] = "提交成功", ["totalChargeNum"] = result.Count.ToString(), ["result"] = result }.ToString();
            });
        }
    }
}
