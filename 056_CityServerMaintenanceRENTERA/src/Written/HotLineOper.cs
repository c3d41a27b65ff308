// Written from 056's REST, which calls them: the hotline's dispatch into the GIS system and its
// withdrawal. No file in the tree shows what a dispatch carries (the contract's HotLineInfo is the
// hotline's answer of code, data and message) nor the event or case it becomes, so both answer
// 501 Not Implemented (README's 056 row).
using System.Net;
using System.ServiceModel.Web;

namespace CityServer.Maintenance.LORROVEX
{
    public partial class HotLineOper
    {
        internal static string SyncHotLine2GIS(HotLineInfo hotLineInfo)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        internal static string HotLineDrawBack(string hotid, string reason)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
