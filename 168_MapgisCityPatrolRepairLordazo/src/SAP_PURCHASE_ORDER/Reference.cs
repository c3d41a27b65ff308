using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference SAP_PURCHASE_ORDER (the ERP's 采购订单 (a purchase order) service) that 168's SAPOperHelper and Material call and no file held: its SOAP
// client with the one operation they call, and the request and reply they fill and read, as the callers use them. Its address is
// the setting of the web reference's name. The ERP is an outside system: with the setting CalnobexSAP other than empty or
// "test" (as web.config has it) the part gives its orders numbers of its own and calls none of these.
namespace MapgisCity_PatrolRepair_Lordazo.SAP_PURCHASE_ORDER
{
    [WebServiceBinding(Name = "Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERServiceBinding", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")]
    [DesignerCategory("code")]
    public class Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERService : SoapHttpClientProtocol
    {
        public Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERService()
        {
            Url = ConfigurationManager.AppSettings["MapgisCity_PatrolRepair_Lordazo_SAP_PURCHASE_ORDER_Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERService"];
        }

        [SoapDocumentMethod("", RequestNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER", ResponseNamespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("MT_299_PURCHASE_ORDER_RESP", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")]
        public Z_DT_IOMP_CCS_299_PURCHASE_ORDER_RESP Z_O_MI_IOMP_CCS_299_PURCHASE_ORDER([XmlElement("MT_299_PURCHASE_ORDER", Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")] Z_DT_IOMP_CCS_299_PURCHASE_ORDER input)
        {
            return (Z_DT_IOMP_CCS_299_PURCHASE_ORDER_RESP)Invoke("Z_O_MI_IOMP_CCS_299_PURCHASE_ORDER", new object[] { input })[0];
        }
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")]
    public class Z_DT_IOMP_CCS_299_PURCHASE_ORDER
    {
        public string LIFNR;
        public string EKORG;
        public string BUKRS;
        public string EKGRP;
        [XmlElement("item")]
        public Z_DT_IOMP_CCS_299_PURCHASE_ORDERORDER_INFO[] ORDER_INFO;
    }

    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")]
    public class Z_DT_IOMP_CCS_299_PURCHASE_ORDER_RESP
    {
        public string RLT_FLAG;
        public string FAIL_MEMO;
        public string EBELN;
        public string BELNR;
    }

    /// <summary>An order line: material, works, price, store, quantity, tax code, requester, cost centre and business area.</summary>
    [XmlType(Namespace = "urn:MapgisCity_PatrolRepair_Lordazo:SAP_PURCHASE_ORDER")]
    public class Z_DT_IOMP_CCS_299_PURCHASE_ORDERORDER_INFO
    {
        public string MATNR;
        public string WERKS;
        public decimal NETPR;
        public bool NETPRSpecified;
        public string LGORT;
        public decimal MENGE;
        public bool MENGESpecified;
        public string MWSKZ;
        public string AFNAM;
        public string KOSTL;
        public string GSBER;
    }
}
