using System.ComponentModel;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// The web reference evlenorInterface (the hot line system's work form service) that the part calls and no file held: its SOAP
// client, billService, with the operations the part calls (taskStatus, queryWorkFormList, taskDispatch, taskFinish, taskCancel), and
// the work forms they carry, as the callers use them. Its address is the setting of the web reference's name.
namespace MapgisCity_PatrolRepair_EVLENOR.evlenorInterface
{
    [WebServiceBinding(Name = "billServiceSoapBinding", Namespace = "http://service.bill/")]
    [DesignerCategory("code")]
    public class billService : SoapHttpClientProtocol
    {
        public billService()
        {
            Url = ConfigurationManager.AppSettings["MapgisCity_PatrolRepair_EVLENOR_evlenorInterface_billService"];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://service.bill/", ResponseNamespace = "http://service.bill/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public string taskStatus(string taskID)
        {
            return (string)Invoke("taskStatus", new object[] { taskID })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://service.bill/", ResponseNamespace = "http://service.bill/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public workForm[] queryWorkFormList()
        {
            return (workForm[])Invoke("queryWorkFormList", new object[0])[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://service.bill/", ResponseNamespace = "http://service.bill/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public string taskDispatch(string opDept, string opPerson, string taskID, string dealPersons)
        {
            return (string)Invoke("taskDispatch", new object[] { opDept, opPerson, taskID, dealPersons })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://service.bill/", ResponseNamespace = "http://service.bill/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public string taskFinish(workFormDeal workForm)
        {
            return (string)Invoke("taskFinish", new object[] { workForm })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://service.bill/", ResponseNamespace = "http://service.bill/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return")]
        public string taskCancel(string opDept, string opPerson, string taskID)
        {
            return (string)Invoke("taskCancel", new object[] { opDept, opPerson, taskID })[0];
        }
    }

    /// <summary>A work form the hot line hands to the repair: its task, what was received, from whom and where.</summary>
    [XmlType(Namespace = "http://service.bill/")]
    public class workForm
    {
        public string taskID;
        public string receiveTime;
        public string receivePerson;
        public string receiveType;
        public string receiveArea;
        public string receiveContent;
        public string receiveComment;
        public string address;
        public string contactName;
        public string contactPhone;
        public string customerID;
        public string dealDepartment;
    }

    /// <summary>A work form's handling sent back when the repair is finished.</summary>
    [XmlType(Namespace = "http://service.bill/")]
    public class workFormDeal
    {
        public string taskID;
        public string arriveTime;
        public string finishContent;
        public string finishTime;
        public string opPerson;
        public string opDept;
    }
}
