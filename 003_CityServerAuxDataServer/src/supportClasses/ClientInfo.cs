/*
 * Returns the caller's IP address by delegating to DBTool.GetClientIP.
 */
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace CityServer.AuxDataServer.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
