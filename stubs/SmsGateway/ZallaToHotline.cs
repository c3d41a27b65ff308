// Route of the HTTP stand-in: the hotline's web service that 058 reports to (SOAP 1.1, namespace http://www.CaltaVik.com/,
// the web.config client endpoint ZallaToHotlineInterface.ELBEVELHotInterfaceSoap at /ELBEVELHotInterface.asmx).
// GetHotlineInfo takes an order reported from the patrol system when it names its reporter (Fyn) and address (Fsdz) and
// answers its new hotline number (13 digits); else it answers the reason as its text. The order's arrival (GetPresentInfo),
// return (GetZZInfo), acceptance (ChangeGDCheckStatus) and closing (GetFinishInfo) answer true for an order number it gave
// or the test gives it, false otherwise. Each call is kept in HotlineCalls: the operation, its SerialNumber (for
// GetHotlineInfo the number given, or "") and its TaskNumber (for GetHotlineInfo its address).
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public readonly List<string[]> HotlineCalls = new List<string[]>();

        public SmsGateway ZallaToHotline(ISet<string> orders)
        {
            long next = 5800000000000;
            return Route("/ELBEVELHotInterface.asmx", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                string op = call.Name.LocalName, result;
                lock (orders)
                {
                    if (op == "GetHotlineInfo")
                    {
                        string reason = V(call, "Fyn") == "" ? "反映人不能为空" : V(call, "Fsdz") == "" ? "发生地址不能为空" : "";
                        string number = reason == "" ? (++next).ToString() : "";
                        if (number != "")
                            orders.Add(number);
                        HotlineCalls.Add(new[] { op, number, V(call, "Fsdz") });
                        result = reason == "" ? number : reason;
                    }
                    else
                    {
                        string serial = V(call, "SerialNumber");
                        HotlineCalls.Add(new[] { op, serial, V(call, "TaskNumber") });
                        result = orders.Contains(serial) ? "true" : "false";
                    }
                }
                return "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + op + "Response xmlns=\"http://www.CaltaVik.com/\"><" +
                       op + "Result>" + SecurityElement.Escape(result) + "</" + op + "Result></" + op + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
