// Route of the HTTP stand-in for the outside workflow platform's web service that 026 starts its events' bills on and reads
// their states from (SOAP 1.1, namespace http://service.webservice.com: submit(data), getBillStatus(data), each a JSON text;
// its WCF client's endpoint in web.config and its ASMX client's setting WorkFlowWsServiceUrl point at
// /workflow/services/WorkFlowWsService...). submit gives each bill a number of its own ({"success":"true","msg":"<billno>,..."})
// and keeps its JSON in Bills; getBillStatus answers the state of each bill named (billstatus 0 until the test sets Finished
// to its end time), {"success":false} when one of them is not a bill it gave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class WorkFlowPlatform
    {
        public Dictionary<string, JObject> Bills = new Dictionary<string, JObject>();
        /// <summary>Bill number → its end time, for the bills handled.</summary>
        public Dictionary<string, string> Finished = new Dictionary<string, string>();
    }

    public partial class SmsGateway
    {
        public SmsGateway WorkFlowWs(string path, WorkFlowPlatform platform)
        {
            return Route(path, (context, p, body) =>
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                JObject data = JObject.Parse(call.Descendants().First(e => e.Name.LocalName == "data").Value);
                JObject answer;
                lock (platform.Bills)
                {
                    if (call.Name.LocalName == "submit")
                    {
                        string billno = (700000 + platform.Bills.Count + 1).ToString();
                        platform.Bills[billno] = data;
                        answer = new JObject { ["success"] = "true", ["msg"] = billno + ",提交成功" };
                    }
                    else
                    {
                        string[] bills = ((string)data["billno"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        string unknown = bills.FirstOrDefault(b => !platform.Bills.ContainsKey(b));
                        string end;
                        answer = unknown != null ? new JObject { ["success"] = false, ["msg"] = "单据" + unknown + "不存在" }
                            : new JObject { ["success"] = true, ["msg"] = "", ["data"] = new JArray(bills.Select(b => new JObject
                                { ["billno"] = b, ["billstatus"] = platform.Finished.TryGetValue(b, out end) ? "1" : "0", ["endtime"] = end ?? "" })) };
                    }
                }
                // The WCF client wraps its request (and reads its answer) in an element of the message type; the ASMX client does not.
                string value = SecurityElement.Escape(answer.ToString(Newtonsoft.Json.Formatting.None));
                string result = call.Elements().Any(e => e.Name.LocalName == "request")
                    ? "<return><return xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:type=\"xsd:string\">" + value + "</return></return>"
                    : "<return xmlns=\"\">" + value + "</return>";
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
                    + call.Name.LocalName + "Response xmlns=\"http://service.webservice.com\">" + result + "</" + call.Name.LocalName + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
