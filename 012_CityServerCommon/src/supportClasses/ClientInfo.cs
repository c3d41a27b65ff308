/*
 * Returns the client IP address by handing the call straight to DBTool.GetClientIP.
 */
using CityServer.Lawer;

namespace CityServer.Common.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
