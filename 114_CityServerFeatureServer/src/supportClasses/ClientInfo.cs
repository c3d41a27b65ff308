/*
 * Passes the client IP lookup through to DBTool from a static method.
 */
using CityServer.Lawer;

namespace CityServer.FeatureServer.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
