using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference SAP_Delivery (the ERP's 发料 (the issue of a reservation's materials) service) that 168's SAPOperHelper and Material call and no file held: its SOAP
// client with the one operation they call, and the request and reply they fill and read, as the callers use them. Its address is
// the setting of the web reference's name. The ERP is an outside system: with the setting CalnobexSAP other than empty or
// "test" (as web.config has it) the part gives its orders numbers of its own and calls none of these.
namespace MapgisCity_PatrolRepair_Lordazo.SAP_Delivery
{
    [WebServiceBinding(Name = "Z_O_MI_IOMP_CCS_298_DELIVERYServiceBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery")]
    [DesignerCategory("code")]
    public class Z_O_MI_IOMP_CCS_298_DELIVERYService : SoapHttpClientProtocol
    {
        public Z_O_MI_IOMP_CCS_298_DELIVERYService()
        {
            Url = ConfigurationManager.AppSettings["MapgisCity_PatrolRepair_Lordazo_SAP_Delivery_Z_O_MI_IOMP_CCS_298_DELIVERYService"];
        }

        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("MT_298_DELIVERY_RESP", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery")]
        public Z_DT_IOMP_CCS_298_DELIVERY_RESP Z_O_MI_IOMP_CCS_298_DELIVERY([XmlElement("MT_298_DELIVERY", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery")] Z_DT_IOMP_CCS_298_DELIVERY input)
        {
            return (Z_DT_IOMP_CCS_298_DELIVERY_RESP)Invoke("Z_O_MI_IOMP_CCS_298_DELIVERY", new object[] { input })[0];
        }
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery")]
    public class Z_DT_IOMP_CCS_298_DELIVERY
    {
        public string RSNUM;
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_Delivery")]
    public class Z_DT_IOMP_CCS_298_DELIVERY_RESP
    {
        public string RLT_FLAG;
        public string FAIL_MEMO;
    }
}
