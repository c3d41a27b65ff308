// Route of the HTTP stand-in: the SOLDANIA mail (SMS) web service (SOAP 1.1 operation AddSendNoteLong, at the
// address of ConfCenter/CityInterface/conf/TalreLia/SOLDANIA.xml, /SOLDANIA/MailService.asmx) that 312's
// MailForSOLDANIA sends each message to, one number at a time. It keeps each message it takes and answers 0
// when the number is a mobile number, else -1. GetSendNote (a page, as a DataSet: ID, Mobile, Message, SendTime, Status,
// CodeType, SendBetch) and GetSendNoteCount (their number) read every message it was given, taken (Status 0) or not (-1),
// selected by the mobile number (part of it), the send time's bounds and the status (-1: any), as 306's MailManage asks.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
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
            var all = new List<object[]>();
            return Route(path, (context, p, body) =>
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                if (call.Name.LocalName != "AddSendNoteLong") return ReadSendNotes(context, call, all);
                string mobile = call.Elements().First(e => e.Name.LocalName == "Mobile").Value;
                string message = call.Elements().First(e => e.Name.LocalName == "Message").Value;
                int result = Regex.IsMatch(mobile, @"^1\d{10}$") ? 0 : -1;
                if (result == 0)
                    lock (sendNotes) sendNotes.Add(new KeyValuePair<string, string>(mobile, message));
                lock (all) all.Add(new object[] { all.Count + 1, mobile, message, DateTime.Now, result, 0, "" });
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<AddSendNoteLongResponse xmlns=\"http://tempuri.org/\"><AddSendNoteLongResult>" + result + "</AddSendNoteLongResult></AddSendNoteLongResponse></soap:Body></soap:Envelope>";
            });
        }

        private static string ReadSendNotes(System.Net.HttpListenerContext context, XElement call, List<object[]> all)
        {
            Func<string, string> arg = name => call.Elements().First(e => e.Name.LocalName == name).Value;
            DateTime from, to;
            bool hasFrom = DateTime.TryParse(arg("BDate"), out from), hasTo = DateTime.TryParse(arg("EDate"), out to);
            List<object[]> found;
            lock (all)
                found = all.Where(n => ((string)n[1]).Contains(arg("Mobile")) && (!hasFrom || (DateTime)n[3] >= from) && (!hasTo || (DateTime)n[3] <= to)
                    && (arg("Status") == "-1" || n[4].ToString() == arg("Status"))).ToList();
            string result;
            if (call.Name.LocalName == "GetSendNoteCount")
                result = found.Count.ToString();
            else
            {
                var table = new DataTable("Table");
                foreach (string column in new[] { "ID", "Mobile", "Message", "SendTime", "Status", "CodeType", "SendBetch" })
                    table.Columns.Add(column, column == "SendTime" ? typeof(DateTime) : column == "Mobile" || column == "Message" || column == "SendBetch" ? typeof(string) : typeof(int));
                int size = int.Parse(arg("PageSize")), index = int.Parse(arg("PageIndex"));
                foreach (object[] n in found.Skip(size * (index - 1)).Take(size)) table.Rows.Add(n);
                var data = new DataSet("NewDataSet");
                data.Tables.Add(table);
                data.AcceptChanges();
                var writer = new StringWriter();
                data.WriteXml(writer, XmlWriteMode.DiffGram);
                result = Regex.Replace(data.GetXmlSchema(), @"^<\?xml[^>]*>", "") + writer.ToString().Replace("<NewDataSet>", "<NewDataSet xmlns=\"\">");
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + call.Name.LocalName + "Response xmlns=\"http://tempuri.org/\"><" + call.Name.LocalName + "Result>" + result + "</" + call.Name.LocalName + "Result></" + call.Name.LocalName + "Response></soap:Body></soap:Envelope>";
        }
    }
}
