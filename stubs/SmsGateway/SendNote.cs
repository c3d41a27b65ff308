// Route of the HTTP stand-in: the SOLDANIA mail (SMS) web service (SOAP 1.1 operation AddSendNoteLong, at the
// address of ConfCenter/CityInterface/conf/TalreLia/SOLDANIA.xml, /SOLDANIA/MailService.asmx) that 312's
// MailForSOLDANIA sends each message to, one number at a time. It keeps each message it takes and answers 0
// when the number is a mobile number, else -1.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<KeyValuePair<string, string>> sendNotes = new List<KeyValuePair<string, string>>();

        /// <summary>The (mobile number, message) pairs taken.</summary>
        public List<KeyValuePair<string, string>> SendNotes
        {
            get { lock (sendNotes) return new List<KeyValuePair<string, string>>(sendNotes); }
        }

        public SmsGateway SendNote(string path)
        {
            return Route(path, (context, p, body) =>
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "AddSendNoteLong");
                string mobile = call.Elements().First(e => e.Name.LocalName == "Mobile").Value;
                string message = call.Elements().First(e => e.Name.LocalName == "Message").Value;
                int result = Regex.IsMatch(mobile, @"^1\d{10}$") ? 0 : -1;
                if (result == 0)
                    lock (sendNotes) sendNotes.Add(new KeyValuePair<string, string>(mobile, message));
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<AddSendNoteLongResponse xmlns=\"http://tempuri.org/\"><AddSendNoteLongResult>" + result + "</AddSendNoteLongResult></AddSendNoteLongResponse></soap:Body></soap:Envelope>";
            });
        }
    }
}
