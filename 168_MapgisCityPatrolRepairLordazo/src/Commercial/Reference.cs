using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference Commercial (the customer system's service) that 168's flow interface calls and no file held: its SOAP client
// with the operation it calls when a commercial user's ignition is finished. Its address is set by the caller (CalnobexCommercial).
namespace MapgisCity_PatrolRepair_Lordazo.Commercial
{
    [WebServiceBinding(Name = "commercialSoapBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:Commercial")]
    [DesignerCategory("code")]
    public class commercial : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:Commercial", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:Commercial", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public string finishFiring(string projectCode, string finishTime)
        {
            return (string)Invoke("finishFiring", new object[] { projectCode, finishTime })[0];
        }
    }
}
