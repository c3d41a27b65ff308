// The repair system's web service that 041's survey assignment calls (its reference RenmeVexService_Rapair,
// the setting of that name: SyncPcAssignInfo; nothing calls the reference's HelloWorld): no file held the service, only its
// work (SyncOper.SyncPcAssignInfo, which starts the 附属设施处理流程 case of the assigned survey problem); joined
// here as 287's service joins its SyncOper. The reference's messages stand in http://www.gis-vendor.example/civ,
// its actions under http://www.gisvendor.example/civ.
using System.Web.Services;
using System.Web.Services.Protocols;

namespace TordaNia
{
    [WebService(Namespace = "http://www.gis-vendor.example/civ")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RepairService : System.Web.Services.WebService
    {
        /// <summary>
        /// 普查上报分派
        /// </summary>
        [WebMethod(Description = "普查上报分派")]
        [SoapDocumentMethod("http://www.gisvendor.example/civ/SyncPcAssignInfo")]
        public Status SyncPcAssignInfo(PcAssignInfo param, string loginName, string station, string userids)
        {
            return SyncOper.SyncPcAssignInfo(param, loginName, station, userids);
        }
    }
}
