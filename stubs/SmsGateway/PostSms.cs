// Route of the HTTP stand-in: the SMS web service (SOAP 1.1 operation Post, /sms.asmx) that 312's
// MailForBELLELOR sends its messages to (named in the code as http://sms.example:8099/sms.asmx, reached
// through the web.config defaultProxy). The request carries one XML text: a head (session, user,
// password, type) and a table of rows (content, mobile number). It keeps each row it gets and answers
// "提交成功" when the user and password are the ones the test gave and every number is a mobile
// number, else the reason ("用户名或密码错误", "号码错误: <number>"). The other projects' senders of 312 call
// the same service's Send (comma-separated numbers and a content) and SendCustom (the same and the users'
// names, comma-separated in the numbers' order): kept and answered the same way, without an account, and
// SendCustom refuses names that do not match the numbers one for one ("姓名与号码个数不符").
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

        private readonly List<KeyValuePair<string, string>> postSmsNames = new List<KeyValuePair<string, string>>();

        /// <summary>The (mobile number, user name) pairs that SendCustom received.</summary>
        public List<KeyValuePair<string, string>> PostSmsNames
        {
            get { lock (postSms) return new List<KeyValuePair<string, string>>(postSmsNames); }
        }

        public SmsGateway PostSms(string user, string password)
        {
            return Route("/sms.asmx", (context, p, body) =>
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                if (call.Name.LocalName != "Post") return SendSms(context, call);
                string text = call.Elements().First().Value;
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

        /// <summary>Send and SendCustom: the numbers (mobiles), the content and for SendCustom the names.</summary>
        private string SendSms(System.Net.HttpListenerContext context, XElement call)
        {
            string op = call.Name.LocalName;
            System.Func<string, string> arg = name => call.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault() ?? "";
            string[] numbers = arg("mobiles").Split(',');
            string[] names = arg("names").Split(',');
            string wrong = numbers.FirstOrDefault(n => !Regex.IsMatch(n, @"^1\d{10}$"));
            string result = wrong != null ? "号码错误: " + wrong : op == "SendCustom" && names.Length != numbers.Length ? "姓名与号码个数不符" : "提交成功";
            if (result == "提交成功")
                lock (postSms)
                {
                    postSms.AddRange(numbers.Select(n => new KeyValuePair<string, string>(n, arg("content"))));
                    if (op == "SendCustom") postSmsNames.AddRange(numbers.Select((n, i) => new KeyValuePair<string, string>(n, names[i])));
                }
            context.Response.ContentType = "text/xml; charset=utf-8";
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + op + "Response xmlns=\"http://tempuri.org/\"><" + op + "Result>" + System.Security.SecurityElement.Escape(result) + "</" + op + "Result></" + op + "Response></soap:Body></soap:Envelope>";
        }
    }
}
