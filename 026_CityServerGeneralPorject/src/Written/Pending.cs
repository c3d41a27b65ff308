using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.GeneralPorject.Model;
using CityServer.Lawer;
using Robot;
using Status = CityServer.Lawer.Status;

namespace CityServer.GeneralPorject
{
    /// <summary>
    /// Operations of IREST that no file of the part implements: the outside systems' token exchanges (HGY, HF, WD,
    /// XinShao), the HGY documents, the WD group sync, the CCTV images and videos, the KG video and map API calls,
    /// the GuoDe flow resubmission and the GD boxes' export. No file shows the outside systems' requests, the CCTV
    /// store or which columns the export writes, so each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        public Status AgainSubmitFlowInfoToGuoDe() { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetTokenByThreeTokenForXinShao(string token) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetDocumentByNumber(string number, string type) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GenerateTokenByLoginName(string loginName) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetCCTVImages(string road, string sdh, string bdh) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetCCTVVideo(string road, string sdh, string bdh, string type) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetTokenByThreeTokenForWuDa(string token) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public string SyncUserAddGroupDataForWuDa() { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetTokenByThreeTokenForPelraVo(string token) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message CallMoJingAPIOfGetOfKG(string url, string authorization) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message POSTCallMoJingAPIOfGetOfKG(Stream requestStream) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Message GetVideoPlayUrlOfKG(Stream requestStream) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Results<CaseItemGD> GetGDexportBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }
}
