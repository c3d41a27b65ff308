using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference SAP_RESERVE_CREATE (the ERP's 物料预留 (a reservation of materials) service) that 168's SAPOperHelper and Material call and no file held: its SOAP
// client with the one operation they call, and the request and reply they fill and read, as the callers use them. Its address is
// the setting of the web reference's name. The ERP is an outside system: with the setting CalnobexSAP other than empty or
// "test" (as web.config has it) the part gives its orders numbers of its own and calls none of these.
namespace MapgisCity_PatrolRepair_Lordazo.SAP_RESERVE_CREATE
{
    [WebServiceBinding(Name = "Z_O_MI_IOMP_CCS_297_RESERVE_CREATEServiceBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")]
    [DesignerCategory("code")]
    public class Z_O_MI_IOMP_CCS_297_RESERVE_CREATEService : SoapHttpClientProtocol
    {
        public Z_O_MI_IOMP_CCS_297_RESERVE_CREATEService()
        {
            Url = ConfigurationManager.AppSettings["MapgisCity_PatrolRepair_Lordazo_SAP_RESERVE_CREATE_Z_O_MI_IOMP_CCS_297_RESERVE_CREATEService"];
        }

        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("MT_297_RESERVE_CREATE_RESP", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")]
        public Z_DT_IOMP_CCS_297_RESERVE_CREATE_RESP Z_O_MI_IOMP_CCS_297_RESERVE_CREATE([XmlElement("MT_297_RESERVE_CREATE", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")] Z_DT_IOMP_CCS_297_RESERVE_CREATE input)
        {
            return (Z_DT_IOMP_CCS_297_RESERVE_CREATE_RESP)Invoke("Z_O_MI_IOMP_CCS_297_RESERVE_CREATE", new object[] { input })[0];
        }
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")]
    public class Z_DT_IOMP_CCS_297_RESERVE_CREATE
    {
        public string BWART;
        public string WEMPF;
        public string KOSTL;
        [XmlElement("item")]
        public Z_DT_IOMP_CCS_297_RESERVE_CREATEItem[] RESERVE;
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")]
    public class Z_DT_IOMP_CCS_297_RESERVE_CREATE_RESP
    {
        public string RLT_FLAG;
        public string FAIL_MEMO;
        public string RSNUM;
    }

    /// <summary>A reserved material: its code, works, quantity, store and business area.</summary>
    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_RESERVE_CREATE")]
    public class Z_DT_IOMP_CCS_297_RESERVE_CREATEItem
    {
        public string MATNR;
        public string WERKS;
        public string BDMNG;
        public string LGORT;
        public string GSBER;
    }
}
