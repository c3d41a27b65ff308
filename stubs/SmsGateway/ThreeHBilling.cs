// Route of the HTTP stand-in: the 3H billing system's customer web service (SOAP 1.1, WCF's data contracts, under /SH3HBZInterface/)
// that 055's user sync calls through 158's SH3HBZInterfaceClient (web.config client endpoint of SH3HWebServiceInterface.ISH3HBZInterface).
// A plain stand-in, not a billing system: ChangeUsers keeps the customers the test gives and those it adds; each user of the batch
// (ModifyUsers) of type 1 is added under a new customer number, answered in ListUsers with the caller's user id; one of type 0
// (change) or -1 (remove) must name a customer it holds, else the whole batch is refused (IsResult false) and nothing is kept.
// Another operation is answered a fault. Each batch is kept in ThreeHCalls: the operator and, per user, its type, customer number and user id.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public readonly List<KeyValuePair<string, List<string[]>>> ThreeHCalls = new List<KeyValuePair<string, List<string[]>>>();

        public SmsGateway ThreeHBilling(ISet<string> customers)
        {
            const string dto = "http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK";
            int next = 0;
            return Route("/SH3HBZInterface/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                if (call.Name.LocalName != "ChangeUsers")
                {
                    context.Response.StatusCode = 500;
                    return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>" + call.Name.LocalName + "</faultstring></s:Fault></s:Body></s:Envelope>";
                }
                var users = call.Descendants().Where(e => e.Name.LocalName == "ModifyUsers")
                    .Select(u => new[] { V(u, "I_Type"), V(u, "S_CID"), V(u, "S_USERID") }).ToList();
                string error = "", added = "";
                lock (customers)
                {
                    ThreeHCalls.Add(new KeyValuePair<string, List<string[]>>(V(call, "Operator"), users));
                    string unknown = users.Where(u => u[0] != "1").Select(u => u[1]).FirstOrDefault(c => !customers.Contains(c));
                    if (unknown != null)
                        error = "客户号" + unknown + "不存在";
                    else
                        foreach (string[] u in users)
                        {
                            if (u[0] == "-1")
                                customers.Remove(u[1]);
                            else if (u[0] == "1")
                            {
                                string cid = "3H" + (++next).ToString("D6");
                                customers.Add(cid);
                                added += "<a:BackAddCIDS><a:S_CID>" + cid + "</a:S_CID><a:S_UserID>" + SecurityElement.Escape(u[2]) + "</a:S_UserID></a:BackAddCIDS>";
                            }
                        }
                }
                return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ChangeUsersResponse xmlns=\"http://tempuri.org/\">" +
                       "<ChangeUsersResult xmlns:a=\"" + dto + "\"><a:ErrorMsg>" + SecurityElement.Escape(error) + "</a:ErrorMsg><a:IsResult>" + (error == "" ? "true" : "false") + "</a:IsResult></ChangeUsersResult>" +
                       "<ListUsers xmlns:a=\"" + dto + "\">" + added + "</ListUsers></ChangeUsersResponse></s:Body></s:Envelope>";
            });
        }

        private static string V(XElement e, string name)
        {
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? "" : found.Value;
        }
    }
}
