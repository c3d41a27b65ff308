// Route of the HTTP stand-in: the SMS platform that 043's FlowNodeSendMessage posts to at the fixed address its code
// names (POST /sms/v2/std/send_batch with the JSON {userid, pwd, mobile, content, timestamp}); the app reaches it
// through its proxy setting (web.config defaultProxy, 127.0.0.1:8121). The account is upper case; pwd is the MD5
// (lower-case hex) of the account, the message id 00000000, the password and the timestamp; the content is URL-encoded.
// It keeps each message it takes (numbers, decoded text) and answers result 0 with a message id; an unknown account
// or a wrong pwd gets result -100001 with the reason in desc.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> sendBatch = new List<KeyValuePair<string, string>>();

        /// <summary>The messages taken by send_batch, each its numbers and text.</summary>
        public List<KeyValuePair<string, string>> SendBatchReceived
        {
            get { lock (sendBatch) return new List<KeyValuePair<string, string>>(sendBatch); }
        }

        public SmsGateway SendBatch(string account, string password)
        {
            return Route("/sms/v2/std/send_batch", (context, p, body) =>
            {
                JObject message = JObject.Parse(body);
                string pwd;
                using (var md5 = MD5.Create())
                    pwd = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(account.ToUpper() + "00000000" + password + (string)message["timestamp"])).Select(b => b.ToString("x2")));
                if ((string)message["userid"] != account.ToUpper() || (string)message["pwd"] != pwd)
                    return new JObject { ["result"] = -100001, ["desc"] = "鉴权不通过", ["msgid"] = 0, ["custid"] = "" }.ToString();
                lock (sendBatch)
                {
                    sendBatch.Add(new KeyValuePair<string, string>((string)message["mobile"], WebUtility.UrlDecode((string)message["content"] ?? "")));
                    return new JObject { ["result"] = 0, ["desc"] = "成功", ["msgid"] = sendBatch.Count, ["custid"] = "" }.ToString();
                }
            });
        }
    }
}
