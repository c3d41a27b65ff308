using System.IO;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The maintenance businesses' exchanges with the GIS data and the administrative regions, which the service calls and
    /// no file holds. Nothing in the tree shows what they read or write: which GIS field holds a ledger's or feature's area
    /// (UpdateGisRegInfo, UpdateGisDataFldVal only name the layer and its key field), which layer holds the units' lines
    /// (DWXSynchronizationXJ names the map only), where the administrative regions' names are kept (GetXZName) and the form
    /// of the regions posted (XZSynchronizationXJ). They answer 501 (README).
    /// </summary>
    public partial class MaintainTaskMng
    {
        public bool UpdateGisRegInfo(string layerName, string layerKeyFld) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public bool UpdateGisDataFldVal(string layerName, string layerKeyFld, string regName) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public ResultWithoutData DWXSynchronizationXJ(string mapServerName, string keyfield, string station) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public ResultWithoutData GetXZName(string keyword) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public ResultWithoutData XZSynchronizationXJ(Stream stream) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }
}
