using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference SAP_PURCHASE_DEL (the ERP's 采购订单删除 (a purchase order deleted) service) that 168's SAPOperHelper and Material call and no file held: its SOAP
// client with the one operation they call, and the request and reply they fill and read, as the callers use them. Its address is
// the setting of the web reference's name. The ERP is an outside system: with the setting CalnobexSAP other than empty or
// "test" (as web.config has it) the part gives its orders numbers of its own and calls none of these.
namespace MapgisCity_PatrolRepair_Lordazo.SAP_PURCHASE_DEL
{
    [WebServiceBinding(Name = "Z_O_MI_IOMP_CCS_300_PURCHASE_DELServiceBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL")]
    [DesignerCategory("code")]
    public class Z_O_MI_IOMP_CCS_300_PURCHASE_DELService : SoapHttpClientProtocol
    {
        public Z_O_MI_IOMP_CCS_300_PURCHASE_DELService()
        {
            Url = ConfigurationManager.AppSettings["MapgisCity_PatrolRepair_Lordazo_SAP_PURCHASE_DEL_Z_O_MI_IOMP_CCS_300_PURCHASE_DELService"];
        }

        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("MT_300_PURCHASE_DEL_RESP", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL")]
        public Z_DT_IOMP_CCS_300_PURCHASE_DEL_RESP Z_O_MI_IOMP_CCS_300_PURCHASE_DEL([XmlElement("MT_300_PURCHASE_DEL", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL")] Z_DT_IOMP_CCS_300_PURCHASE_DEL input)
        {
            return (Z_DT_IOMP_CCS_300_PURCHASE_DEL_RESP)Invoke("Z_O_MI_IOMP_CCS_300_PURCHASE_DEL", new object[] { input })[0];
        }
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL")]
    public class Z_DT_IOMP_CCS_300_PURCHASE_DEL
    {
        public string EBELN;
        public string BELNR;
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_DEL")]
    public class Z_DT_IOMP_CCS_300_PURCHASE_DEL_RESP
    {
        public string RLT_FLAG;
        public string FAIL_MEMO;
    }
}
