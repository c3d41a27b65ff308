using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference ProjectService (the project system's service) that 168's flow interface and service call and no file held: its
// SOAP client with the operation they call, the state of a collision (碰接) project synchronised. Its address is set by the callers
// (CalnobexProject).
namespace MapgisCity_PatrolRepair_Lordazo.ProjectService
{
    [WebServiceBinding(Name = "projectServiceSoapBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:ProjectService")]
    [DesignerCategory("code")]
    public class calnobexProjectService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:ProjectService", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:ProjectService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public bool SyncCollisionState(string projectCode, int state, out string errMsg)
        {
            object[] results = Invoke("SyncCollisionState", new object[] { projectCode, state });
            errMsg = (string)results[1];
            return (bool)results[0];
        }
    }
}
