// Route of the HTTP stand-in for the hotline system's mobile web service (SOAP 1.1, document/literal, namespace
// http://tempuri.org/) that 170's hotline jobs call (setting PelraRel_WebReference_SityMobileService, under
// /SityMobileService/): SityMobile_GetAcceptInfo(SityMID, SityZT, PageIndex, PageSize) answers the page of the
// hotline's cases the test gives that are not accepted yet (SityMID 0: all of them, else that one);
// SityMobileAcceptInfoInsert(SityMID, SityCBBM, SitySLR, SityXCXLBZ) accepts a case for a department and answers its
// acceptance number (0 with a message for a case it does not hold, -1 with "已经回填" for one already accepted);
// SityMobileHTInfoInsert(info) keeps the report of a case's handling when its SitySLBH is the case's acceptance
// number, else answers false with a message.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class HotlineCase
        {
            public int Mid;
            public string Kind, Detail, Address, Content, Department, Contact, Phone;
            public DateTime Reported;
        }

        public class HotlineDesk
        {
            public List<HotlineCase> Cases = new List<HotlineCase>();
            /// <summary>The acceptances made: case (SityMID), department code (SityCBBM), acceptance number.</summary>
            public List<Tuple<int, int, int>> Accepted = new List<Tuple<int, int, int>>();
            /// <summary>The reports of handling kept, as sent (SityHotHTInfo's elements by name).</summary>
            public List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();
        }

        public SmsGateway SityMobileService(HotlineDesk desk)
        {
            return Route("/SityMobileService/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                Func<XElement, string, string> arg = (e, name) => (string)e.Elements().FirstOrDefault(a => a.Name.LocalName == name) ?? "";
                string method = call.Name.LocalName, result;
                lock (desk)
                {
                    if (method == "SityMobile_GetAcceptInfo")
                    {
                        int mid = int.Parse(arg(call, "SityMID")), index = int.Parse(arg(call, "PageIndex")), size = int.Parse(arg(call, "PageSize"));
                        Func<string, string, string> f = (n, v) => "<" + n + ">" + SecurityElement.Escape(v ?? "") + "</" + n + ">";
                        result = string.Concat(desk.Cases.Where(c => (mid == 0 || c.Mid == mid) && desk.Accepted.All(a => a.Item1 != c.Mid)).Skip((index - 1) * size).Take(size).Select(c =>
                            "<SityAcceptInfo>" + f("SityMID", c.Mid.ToString()) + f("SityHRHM", c.Phone) + f("SityFYSJ", c.Reported.ToString("yyyy-MM-ddTHH:mm:ss")) + f("SityLXR", c.Contact)
                            + f("SityLXDH", c.Phone) + f("SityFWXL", c.Kind) + f("SityXXFL", c.Detail) + f("SityGZDZ", c.Address) + f("SityFYNR", c.Content) + f("SityCBBM", c.Department)
                            + f("SityZT", "0") + "</SityAcceptInfo>"));
                    }
                    else if (method == "SityMobileAcceptInfoInsert")
                    {
                        int mid = int.Parse(arg(call, "SityMID")), number = 0;
                        string message = "";
                        Tuple<int, int, int> before = desk.Accepted.FirstOrDefault(a => a.Item1 == mid);
                        if (desk.Cases.All(c => c.Mid != mid))
                            message = "热线单不存在：" + mid;
                        else if (before != null)
                        {
                            number = -1;
                            message = "该热线单已经回填，受理编号：" + before.Item3;
                        }
                        else
                        {
                            number = 1000 + desk.Accepted.Count + 1;
                            desk.Accepted.Add(Tuple.Create(mid, int.Parse(arg(call, "SityCBBM")), number));
                        }
                        result = "<SityMobileAcceptInfoInsertResult>" + number + "</SityMobileAcceptInfoInsertResult><Res>" + SecurityElement.Escape(message) + "</Res>";
                    }
                    else if (method == "SityMobileHTInfoInsert")
                    {
                        XElement info = call.Elements().First(e => e.Name.LocalName == "info");
                        var report = info.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
                        string mid = arg(info, "SityMID"), number = arg(info, "SitySLBH");
                        bool taken = desk.Accepted.Any(a => a.Item1.ToString() == mid && a.Item3.ToString() == number);
                        if (taken) desk.Reports.Add(report);
                        result = "<SityMobileHTInfoInsertResult>" + (taken ? "true" : "false") + "</SityMobileHTInfoInsertResult><Res>" + (taken ? "" : SecurityElement.Escape("受理编号不符：" + mid + "/" + number)) + "</Res>";
                    }
                    else
                    {
                        context.Response.StatusCode = 500;
                        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault><faultcode>soap:Client</faultcode><faultstring>"
                            + SecurityElement.Escape("未知方法：" + method) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>";
                    }
                }
                if (method == "SityMobile_GetAcceptInfo")
                    result = "<SityMobile_GetAcceptInfoResult>" + result + "</SityMobile_GetAcceptInfoResult>";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method + "Response xmlns=\"http://tempuri.org/\">"
                    + result + "</" + method + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
