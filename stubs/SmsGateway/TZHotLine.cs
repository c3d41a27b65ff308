// Route of the HTTP stand-in: the hotline web service that 084 calls through its proxy (SOAP 1.1, namespace
// http://service.webservice.com, the web.config client endpoint /TZHotLine/CallService). Each operation takes one XML
// text (<params><param name='...'>value</param>...</params>) and answers one (<result><success>..</success>...</result>).
// It serves the bills the test gives (bill number and state): getBillStatus answers a bill's state, addDealMaterial keeps
// the materials it is given for a bill and answers the batch number it gives them, dealAcceptBillPublic (091's backfill of a
// finished repair) keeps the deal it is given for a bill (its remark, state and files); a bill it does not hold gets success
// false and the reason.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        private readonly List<string[]> hotlineMaterials = new List<string[]>();
        private int hotlineBatch;
        private readonly List<string[]> hotlineDeals = new List<string[]>();

        /// <summary>The (bill, remark, state, files) of the deals the hotline took.</summary>
        public List<string[]> HotlineDeals
        {
            get { lock (hotlineDeals) return new List<string[]>(hotlineDeals); }
        }

        /// <summary>The (bill, batch, material name, number) of the materials the hotline took.</summary>
        public List<string[]> HotlineMaterials
        {
            get { lock (hotlineMaterials) return new List<string[]>(hotlineMaterials); }
        }

        public SmsGateway TZHotLine(IDictionary<string, string> bills)
        {
            return Route("/TZHotLine/", (context, p, body) =>
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                XElement request = XDocument.Parse(call.Elements().First().Value).Root;
                System.Func<string, string> param = name => request.Elements("param").Where(e => (string)e.Attribute("name") == name).Select(e => e.Value.Trim()).FirstOrDefault();
                string bill = param("billno"), result;
                if (bill == null || !bills.ContainsKey(bill)) result = "<success>false</success><error>单据不存在</error>";
                else if (call.Name.LocalName == "getBillStatus") result = "<success>true</success><billstatus>" + bills[bill] + "</billstatus>";
                else if (call.Name.LocalName == "addDealMaterial")
                {
                    string batch = "PC" + Interlocked.Increment(ref hotlineBatch);
                    lock (hotlineMaterials)
                        foreach (XElement material in request.Descendants("material"))
                            hotlineMaterials.Add(new[] { bill, batch, material.Elements("param").First(e => (string)e.Attribute("name") == "materialname").Value.Trim(),
                                material.Elements("param").First(e => (string)e.Attribute("name") == "num").Value.Trim() });
                    result = "<success>true</success><batch>" + batch + "</batch>";
                }
                else if (call.Name.LocalName == "dealAcceptBillPublic")
                {
                    lock (hotlineDeals) hotlineDeals.Add(new[] { bill, param("remark"), param("state"), param("othersystemfilestr") });
                    result = "<success>true</success><error></error>";
                }
                else result = "<success>false</success><error>未知操作</error>";
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + call.Name.LocalName +
                    "Response xmlns=\"http://service.webservice.com\"><return>" + SecurityElement.Escape("<result>" + result + "</result>") + "</return></" + call.Name.LocalName + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
