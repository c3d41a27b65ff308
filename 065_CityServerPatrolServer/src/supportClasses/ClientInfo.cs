/*
 * Gives this namespace a client IP lookup by delegating directly to DBTool.GetClientIP.
 */
using CityServer.Lawer;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace CityServer.PatrolServer.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
