using System.Net;
using System.ServiceModel.Web;

namespace CityServer.SelveLia.Device
{
    /// <summary>
    /// The data layer REST calls for the OA push of unsent records, the GIS plan's devices added to and
    /// removed from its tasks, the patrol points' correction and the departments of the device overview:
    /// no file holds it, and none names the OA push's records or address, the plans' GIS layers or the
    /// overview's department rule. Each member answers 501 (README).
    /// </summary>
    public class Oper
    {
        public static string SyncDataToOa()
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public static string AddEquipToTask(string planNo)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public static string DelEquipToTask(string taskNo)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public static string FixPatrol(string planNo)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public System.Collections.Generic.List<string> GetEquipOverviewDept(string userId, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
