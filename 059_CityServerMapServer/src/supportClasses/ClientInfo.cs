/*
 * Returns the requesting client's IP address by delegating to DBTool.GetClientIP.
 */
using System.Web;
using CityServer.Lawer;

namespace CityServer.MapServer.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
