// Route of the HTTP stand-in: the hot line system's work form service (SOAP 1.1, document/literal, under /evlenor/) that 167's
// web reference billService calls (the setting MapgisCity_PatrolRepair_EVLENOR_evlenorInterface_billService). From the work forms
// the test gives it answers queryWorkFormList (the forms), taskStatus(taskID) ("<taskID>|<status>", the status the test set, "|"
// alone for a form it does not have), and keeps the calls taskDispatch, taskFinish and taskCancel make ("success|<taskID>", or
// "fail|" for an unknown form) in BillCalls.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class BillForm
        {
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public string Status = "SHIFT";
        }

        public readonly List<KeyValuePair<string, Dictionary<string, string>>> BillCalls = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public SmsGateway BillService(IList<BillForm> forms)
        {
            XNamespace ns = "http://service.bill/";
            return Route("/evlenor/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                Dictionary<string, string> args = call.Descendants().Where(e => !e.HasElements).ToDictionary(e => e.Name.LocalName, e => e.Value);
                string op = call.Name.LocalName, task;
                args.TryGetValue("taskID", out task);
                BillForm form = forms.FirstOrDefault(f => f.Fields["taskID"] == task);
                string result;
                if (op == "queryWorkFormList")
                    result = string.Concat(forms.Select(f => "<return>" + string.Concat(f.Fields.Select(x => "<" + x.Key + ">" + SecurityElement.Escape(x.Value) + "</" + x.Key + ">")) + "</return>"));
                else
                {
                    if (op != "taskStatus")
                        lock (BillCalls) BillCalls.Add(new KeyValuePair<string, Dictionary<string, string>>(op, args));
                    string answer = op == "taskStatus" ? (form == null ? "|" : task + "|" + form.Status) : (form == null ? "fail|" : "success|" + task);
                    result = "<return>" + SecurityElement.Escape(answer) + "</return>";
                }
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + op + "Response xmlns=\"" + ns.NamespaceName + "\">"
                    + result + "</" + op + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
