// Route of the HTTP stand-in: the SMS web service (SOAP 1.1 operation Post, /sms.asmx) that 312's
// MailForBELLELOR sends its messages to (named in the code as http://sms.example:8099/sms.asmx, reached
// through the web.config defaultProxy). The request carries one XML text: a head (session, user,
// password, type) and a table of rows (content, mobile number). It keeps each row it gets and answers
// "提交成功" when the user and password are the ones the test gave and every number is a mobile
// number, else the reason ("用户名或密码错误", "号码错误: <number>").
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> postSms = new List<KeyValuePair<string, string>>();

        /// <summary>The (mobile number, content) rows received.</summary>
        public List<KeyValuePair<string, string>> PostSmsReceived
        {
            get { lock (postSms) return new List<KeyValuePair<string, string>>(postSms); }
        }

        public SmsGateway PostSms(string user, string password)
        {
            return Route("/sms.asmx", (context, p, body) =>
            {
                string text = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Post").Elements().First().Value;
                XElement content = XDocument.Parse(text).Root;
                XElement head = content.Element("head");
                var rows = content.Descendants("tr").Select(tr => tr.Elements("td").Select(td => td.Value).ToList()).ToList();
                string result;
                if ((string)head.Element("user") != user || (string)head.Element("password") != password) result = "用户名或密码错误";
                else
                {
                    var wrong = rows.FirstOrDefault(r => !Regex.IsMatch(r[1], @"^1\d{10}$"));
                    result = wrong != null ? "号码错误: " + wrong[1] : "提交成功";
                }
                if (result == "提交成功")
                    lock (postSms) postSms.AddRange(rows.Select(r => new KeyValuePair<string, string>(r[1], r[0])));
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<PostResponse xmlns=\"http://tempuri.org/\"><PostResult>" + System.Security.SecurityElement.Escape(result) + "</PostResult></PostResponse></soap:Body></soap:Envelope>";
            });
        }
    }
}
