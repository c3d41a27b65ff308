// Route of the HTTP stand-in: the document web service (SOAP 1.1 getFileEntityList) that 012's
// GetFileEntityList reads (setting "DocumentServiceUrl", /documentum/). It answers the files the test
// gives whose document number is the number asked.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway Documents(IList<string[]> files)
        {
            return Route("/documentum/", (context, p, body) =>
            {
                string number = XDocument.Parse(body).Descendants().Where(e => e.Name.LocalName == "number").Select(e => e.Value).FirstOrDefault();
                context.Response.ContentType = "text/xml; charset=utf-8";
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><ns2:getFileEntityListResponse xmlns:ns2=\"http://ws.documentum.docvendor.example/\">"
                    + string.Concat(files.Where(f => f[0] == number).Select(f => "<return><c_doc_number>" + SecurityElement.Escape(f[0]) + "</c_doc_number><c_title>" + SecurityElement.Escape(f[1])
                        + "</c_title><r_object_id>" + SecurityElement.Escape(f[2]) + "</r_object_id></return>"))
                    + "</ns2:getFileEntityListResponse></soap:Body></soap:Envelope>";
            });
        }
    }
}
