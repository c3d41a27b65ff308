using System.Web.Services;
using System.Web.Services.Protocols;

namespace PelraRel.WebReference
{
    /// <summary>
    /// The client of the hotline system's mobile web service (SOAP), whose data types and completions the reference
    /// beside it holds and whose client no part holds, with the calls 170's hotline jobs make: the hotline's accepted
    /// cases (SityMobile_GetAcceptInfo, by kind, state and page), an acceptance of one (SityMobileAcceptInfoInsert,
    /// answering its acceptance number, 0 or less on failure, and a message) and the report of its handling
    /// (SityMobileHTInfoInsert, answering whether it was taken and a message). Its address is the appSetting
    /// PelraRel_WebReference_SityMobileService, else that setting's default (Properties/Settings.cs).
    /// </summary>
    [WebServiceBinding(Name = "SityMobileServiceSoap", Namespace = "http://tempuri.org/")]
    public class SityMobileService : SoapHttpClientProtocol
    {
        public SityMobileService()
        {
            Url = System.Configuration.ConfigurationManager.AppSettings["PelraRel_WebReference_SityMobileService"] ?? Properties.Settings.Default.PelraRel_WebReference_SityMobileService;
        }

        [SoapDocumentMethod("http://tempuri.org/SityMobile_GetAcceptInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SityAcceptInfo[] SityMobile_GetAcceptInfo(int SityMID, int SityZT, int PageIndex, int PageSize)
        {
            object[] results = Invoke("SityMobile_GetAcceptInfo", new object[] { SityMID, SityZT, PageIndex, PageSize });
            return (SityAcceptInfo[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SityMobileAcceptInfoInsert", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int SityMobileAcceptInfoInsert(int SityMID, int SityCBBM, string SitySLR, int SityXCXLBZ, out string Res)
        {
            object[] results = Invoke("SityMobileAcceptInfoInsert", new object[] { SityMID, SityCBBM, SitySLR, SityXCXLBZ });
            Res = (string)results[1];
            return (int)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SityMobileHTInfoInsert", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SityMobileHTInfoInsert(SityHotHTInfo info, out string Res)
        {
            object[] results = Invoke("SityMobileHTInfoInsert", new object[] { info });
            Res = (string)results[1];
            return (bool)results[0];
        }
    }
}
