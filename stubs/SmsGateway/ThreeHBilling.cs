// Route of the HTTP stand-in: the 3H billing system's customer web service (SOAP 1.1, WCF's data contracts, under /SH3HBZInterface/)
// that 055's user sync calls through 158's SH3HBZInterfaceClient (web.config client endpoint of SH3HWebServiceInterface.ISH3HBZInterface).
// A plain stand-in, not a billing system: ChangeUsers keeps the customers the test gives and those it adds; each user of the batch
// (ModifyUsers) of type 1 is added under a new customer number, answered in ListUsers with the caller's user id; one of type 0
// (change) or -1 (remove) must name a customer it holds, else the whole batch is refused (IsResult false) and nothing is kept.
// ConfirmDesign (the design confirmed with the order's customers) adds each customer without number under a new one, answered in
// lstAddCIDS with its S_USERID, and refuses a removal, change or move (S_CID given, not the pipes' 99999) of a number it does not hold;
// ConfirmInstalled refuses a meter of a customer it does not hold; the payment (PayingDetail, UpdatePayingDetail) and the steps
// (ExploreProject, InformUser, StartBuilding) are billing: a plain answer, refused only without application number.
// Another operation is answered a fault. Each ChangeUsers batch is kept in ThreeHCalls: the operator and, per user, its type, customer
// number and user id; each other call in ThreeHOperations: the operation, the application number and the customer numbers it names.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public readonly List<KeyValuePair<string, List<string[]>>> ThreeHCalls = new List<KeyValuePair<string, List<string[]>>>();
        public readonly List<string[]> ThreeHOperations = new List<string[]>();

        public SmsGateway ThreeHBilling(ISet<string> customers)
        {
            const string dto = "http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK";
            int next = 0;
            return Route("/SH3HBZInterface/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                string op = call.Name.LocalName, result = op + "Result";
                if (Plain.Contains(op) || op == "ConfirmDesign" || op == "ConfirmInstalled")
                {
                    string applyNo = V(call, "ApplyNo"), refused = applyNo == "" ? "申请号为空" : "";
                    var named = call.Descendants().Where(e => e.Name.LocalName == "S_CID").Select(e => e.Value).ToList();
                    string added3 = "";
                    lock (customers)
                    {
                        ThreeHOperations.Add(new[] { op, applyNo }.Concat(named).ToArray());
                        string unknown = Plain.Contains(op) ? null : named.FirstOrDefault(c => c != "" && c != "99999" && !customers.Contains(c));
                        if (refused == "" && unknown != null)
                            refused = "客户号" + unknown + "不存在";
                        else if (refused == "" && op == "ConfirmDesign")
                            foreach (XElement c in call.Descendants().Where(e => e.Name.LocalName == "CustomerInfo" && V(e, "S_CID") == ""))
                            {
                                string cid = "3H" + (++next).ToString("D6");
                                customers.Add(cid);
                                added3 += "<a:BackAddCIDS><a:S_CID>" + cid + "</a:S_CID><a:S_UserID>" + SecurityElement.Escape(V(c, "S_USERID")) + "</a:S_UserID></a:BackAddCIDS>";
                            }
                    }
                    return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + op + "Response xmlns=\"http://tempuri.org/\">" +
                           "<" + result + " xmlns:a=\"" + dto + "\"><a:ErrorMsg>" + SecurityElement.Escape(refused) + "</a:ErrorMsg><a:IsResult>" + (refused == "" ? "true" : "false") + "</a:IsResult></" + result + ">" +
                           (op == "ConfirmDesign" ? "<lstAddCIDS xmlns:a=\"" + dto + "\">" + added3 + "</lstAddCIDS>" : "") + "</" + op + "Response></s:Body></s:Envelope>";
                }
                if (op != "ChangeUsers")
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

        private static readonly HashSet<string> Plain = new HashSet<string> { "PayingDetail", "UpdatePayingDetail", "ExploreProject", "InformUser", "StartBuilding" };

        private static string V(XElement e, string name)
        {
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? "" : found.Value;
        }
    }
}
