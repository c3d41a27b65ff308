using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace FenneVan.ThinkerService
{
    /// <summary>
    /// Client of the billing system's query web service (bsService/Service.asmx, SOAP): ExcuteGer
    /// runs a query on the billing database and returns its rows as a DataTable. The service's own
    /// description is not in the tree; the names of the parameters after the query are taken from
    /// how FenneVan calls it ("", "", "", "SUPER").
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/ExcuteGer", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataTable ExcuteGer(string sql, string param1, string param2, string param3, string user)
        {
            object[] results = Invoke("ExcuteGer", new object[] { sql, param1, param2, param3, user });
            return (DataTable)results[0];
        }
    }
}
