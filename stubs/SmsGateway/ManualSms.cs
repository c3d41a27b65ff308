// Route of the HTTP stand-in: the manual SMS web service (SOAP 1.1 operation smsend) that 012's SMS
// jobs send through (setting "ManualSmsServiceUrl", /ManualSms.asmx). It keeps each message it gets
// and answers smsSendResult "0" when every phone number (comma separated) is a mobile number and the
// account and key are the ones the test gave, else "-1" (wrong account) or "-2" (wrong number).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class ManualSmsMessage
        {
            public string Ua, Key, Memo, Msg, Phone, TriggerTime;
        }

        private readonly List<ManualSmsMessage> manualSms = new List<ManualSmsMessage>();

        public List<ManualSmsMessage> ManualSmsReceived
        {
            get { lock (manualSms) return new List<ManualSmsMessage>(manualSms); }
        }

        public SmsGateway ManualSms(string ua, string key)
        {
            return Route("/ManualSms.asmx", (context, p, body) =>
            {
                XElement request = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "smsend");
                string Field(string name) => request.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault();
                var message = new ManualSmsMessage { Ua = Field("ua"), Key = Field("key"), Memo = Field("memo"), Msg = Field("msg"), Phone = Field("phone"), TriggerTime = Field("triggertime") };
                lock (manualSms) manualSms.Add(message);
                string result = message.Ua != ua || message.Key != key ? "-1"
                    : Regex.IsMatch(message.Phone ?? "", @"^1\d{10}(,1\d{10})*$") ? "0" : "-2";
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<smsendResponse xmlns=\"http://tempuri.org/\"><smsSendResult>" + result + "</smsSendResult></smsendResponse></soap:Body></soap:Envelope>";
            });
        }
    }
}
