// Routes of the HTTP stand-in for the two outside hosts 080's GisManageOper posts to at the fixed addresses its code names
// (reached through the program's proxy setting, web.config defaultProxy, 127.0.0.1:8121):
// - the SMS platform's template message (POST /umcinterface/sendtempletmsg, JSON {cpcode, msg, mobiles, excode, templetid, sign}):
//   sign is the MD5 (lower-case hex) of cpcode, msg, mobiles, excode, templetid and the merchant's AccessKey run together; it keeps
//   each message it takes (numbers, template) and answers resultcode 0 with a task id; an unknown merchant or a wrong sign gets
//   resultcode 1, a number list without a mobile number resultcode 2, with the reason in resultmsg;
// - the WeChat official account's push (POST /rest/data, JSON {body: {request: {ID, first, type, time, region, remark}}}): it keeps
//   each notice naming its user (ID) and title (first) and answers {body: {state: "success", errCode: "0"}}, else errCode "1".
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
        public readonly List<string[]> TempletSent = new List<string[]>();
        public readonly List<string[]> WeChatPushed = new List<string[]>();

        public SmsGateway TempletSms(string cpcode, string accessKey)
        {
            return Route("/umcinterface/sendtempletmsg", (context, p, body) =>
            {
                JObject m = JObject.Parse(body);
                string S(string name) => (string)m[name] ?? "";
                string sign;
                using (var md5 = MD5.Create())
                    sign = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(S("cpcode") + S("msg") + S("mobiles") + S("excode") + S("templetid") + accessKey)).Select(b => b.ToString("x2")));
                if (S("cpcode") != cpcode || S("sign") != sign)
                    return new JObject { ["resultcode"] = 1, ["resultmsg"] = "签名错误", ["taskid"] = "" }.ToString();
                if (!Regex.IsMatch(S("mobiles"), @"^1\d{10}(,1\d{10})*$"))
                    return new JObject { ["resultcode"] = 2, ["resultmsg"] = "手机号码错误", ["taskid"] = "" }.ToString();
                lock (TempletSent)
                {
                    TempletSent.Add(new[] { S("mobiles"), S("templetid") });
                    return new JObject { ["resultcode"] = 0, ["resultmsg"] = "成功", ["taskid"] = "T" + TempletSent.Count }.ToString();
                }
            });
        }

        public SmsGateway WeChatPush()
        {
            return Route("/rest/data", (context, p, body) =>
            {
                JToken r = JObject.Parse(body).SelectToken("body.request");
                string id = (string)r?["ID"] ?? "", first = (string)r?["first"] ?? "";
                bool taken = id != "" && first != "";
                if (taken)
                    lock (WeChatPushed) WeChatPushed.Add(new[] { id, first, (string)r["type"], (string)r["time"], (string)r["region"], (string)r["remark"] });
                return new JObject { ["body"] = new JObject { ["state"] = taken ? "success" : "fail", ["errCode"] = taken ? "0" : "1" } }.ToString();
            });
        }
    }
}
