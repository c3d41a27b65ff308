// Route of the HTTP stand-in: the SMS platform that 082's MessageOper sends through (GET /sms.aspx?action=send&account=
// &password=&mobile=&content=, at the address the code names, reached through the web.config defaultProxy). It keeps
// each message (the numbers, comma-separated, and the content) and answers the platform's XML (returnsms: returnstatus
// Success and the count sent) when the account is the test's and every number a mobile number, else Faild and the reason.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> smsSent = new List<KeyValuePair<string, string>>();

        /// <summary>The (numbers, content) messages the platform took.</summary>
        public List<KeyValuePair<string, string>> SmsSent
        {
            get { lock (smsSent) return new List<KeyValuePair<string, string>>(smsSent); }
        }

        public SmsGateway SmsSend(string account, string password)
        {
            return Route("/sms.aspx", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                string[] mobiles = (p["mobile"] ?? "").Split(',');
                string reason = p["action"] != "send" ? "未知操作" : p["account"] != account || p["password"] != password ? "用户名或密码错误"
                    : mobiles.All(m => Regex.IsMatch(m, @"^1\d{10}$")) ? null : "号码错误";
                if (reason == null)
                    lock (smsSent) smsSent.Add(new KeyValuePair<string, string>(p["mobile"], p["content"]));
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><returnsms><returnstatus>" + (reason == null ? "Success" : "Faild") + "</returnstatus><message>" + (reason ?? "ok") +
                    "</message><successCounts>" + (reason == null ? mobiles.Length : 0) + "</successCounts></returnsms>";
            });
        }
    }
}
