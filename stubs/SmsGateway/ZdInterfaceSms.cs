// Route of the HTTP stand-in: the SMS platform that 026's SMSSend posts the waiting messages of SMSDATA to by its own host
// name (POST /api/ZDInterface/SMSSend with the JSON {sms_cid, sms_content, sms_class, sms_mobile}); the app reaches it
// through its proxy setting (web.config defaultProxy, 127.0.0.1:8121), so the test starts the stand-in with the prefix
// http://*:8121/. It keeps each message it takes and answers code "0"; a number that is not a mobile number or an empty
// text get code "1" and the reason in respMsg.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway ZdInterfaceSms(List<JObject> taken)
        {
            return Route("/api/ZDInterface/SMSSend", (context, p, body) =>
            {
                JObject message = JObject.Parse(body);
                string reason = !Regex.IsMatch((string)message["sms_mobile"] ?? "", @"^1\d{10}$") ? "手机号码错误"
                    : string.IsNullOrEmpty((string)message["sms_content"]) ? "短信内容为空" : null;
                if (reason != null)
                    return new JObject { ["code"] = "1", ["respMsg"] = reason }.ToString();
                lock (taken) taken.Add(message);
                return new JObject { ["code"] = "0", ["respMsg"] = "成功" }.ToString();
            });
        }
    }
}
