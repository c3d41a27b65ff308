/*
 * Exposes the caller's IP lookup as a static helper by delegating to DBTool.
 */
using System.ServiceModel.Channels;
using System.ServiceModel;
using CityServer.Lawer;
using System.Data.SqlClient;

namespace CityServer.MessageService.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
