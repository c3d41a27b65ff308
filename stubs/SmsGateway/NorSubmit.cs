// Route of the HTTP stand-in for the SMS platform's submit API that 170's MessageOper.SendMessage posts to (the URL地址 of
// the data dictionary's 短信发送接口配置, /sms/norsubmit): the body is the Base64 of a JSON message (ecName, apId, mobiles,
// content, sign, addSerial, mac) whose mac is the MD5 (hex) of ecName + apId + secretKey + mobiles + content + sign +
// addSerial. For the account and secret key the test gives, a message with a right mac is kept and answered
// success/rspcod success; any other is answered with the platform's failure code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Takes the messages of the account (ecName, apId) signed with the secret key; each one taken is added to messages (mobiles, content).</summary>
        public SmsGateway NorSubmit(string ecName, string apId, string secretKey, List<KeyValuePair<string, string>> messages)
        {
            return Route("/sms/norsubmit", (context, p, body) =>
            {
                JObject m;
                try
                {
                    m = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body.Trim())));
                }
                catch (Exception)
                {
                    return JsonConvert.SerializeObject(new { success = false, rspcod = "InvalidMessage" });
                }
                Func<string, string> v = k => (string)m[k] ?? "";
                string mac;
                using (var md5 = MD5.Create())
                    mac = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(v("ecName") + v("apId") + secretKey + v("mobiles") + v("content") + v("sign") + v("addSerial"))).Select(b => b.ToString("x2")));
                if (v("ecName") != ecName || v("apId") != apId)
                    return JsonConvert.SerializeObject(new { success = false, rspcod = "IllegalAccount" });
                if (v("mac") != mac)
                    return JsonConvert.SerializeObject(new { success = false, rspcod = "IllegalMac" });
                lock (messages) messages.Add(new KeyValuePair<string, string>(v("mobiles"), v("content")));
                return JsonConvert.SerializeObject(new { success = true, rspcod = "success", mgsGroup = Guid.NewGuid().ToString("N") });
            });
        }
    }
}
