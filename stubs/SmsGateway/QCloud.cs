// Routes of the HTTP stand-in for the cloud SMS and WeChat sign-in APIs that 067's QCloud helper stand-in (stubs/QCloud)
// posts to (settings QCloudSmsUrl, QCloudWXUserUrl): /qcloud/sms keeps a message (mobile, msg) for a mobile number and
// answers result 0 with its sid, 1016 for another number; /qcloud/wxuser answers the WeChat account of a sign-in code the
// test gives, errcode 40029 for any other code.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> qcloudSms = new List<KeyValuePair<string, string>>();

        /// <summary>The messages taken, each its mobile number and text.</summary>
        public List<KeyValuePair<string, string>> QCloudSmsReceived
        {
            get { lock (qcloudSms) return new List<KeyValuePair<string, string>>(qcloudSms); }
        }

        /// <summary>Answers the sign-in codes given (code → userid, name, avatar).</summary>
        public SmsGateway QCloud(IDictionary<string, string[]> accounts)
        {
            Route("/qcloud/sms", (context, p, body) =>
            {
                string mobile = p["mobile"] ?? "";
                if (!Regex.IsMatch(mobile, @"^1\d{10}$"))
                    return new JObject { ["result"] = 1016, ["errmsg"] = "手机号格式错误" }.ToString();
                int sid;
                lock (qcloudSms)
                {
                    qcloudSms.Add(new KeyValuePair<string, string>(mobile, p["msg"] ?? ""));
                    sid = qcloudSms.Count;
                }
                return new JObject { ["result"] = 0, ["errmsg"] = "OK", ["sid"] = "qc-" + sid, ["fee"] = 1, ["ext"] = "" }.ToString();
            });
            return Route("/qcloud/wxuser", (context, p, body) =>
            {
                string[] account;
                if (!accounts.TryGetValue(p["code"] ?? "", out account))
                    return new JObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" }.ToString();
                return new JObject { ["errcode"] = 0, ["userid"] = account[0], ["name"] = account[1], ["avatar"] = account[2] }.ToString();
            });
        }
    }
}
