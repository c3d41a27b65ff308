/*
 * Supplies the caller's IP address by delegating to Lawer.DBTool.GetClientIP.
 */
namespace CityServer.GeocodeServer.supportClasses
{
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return Lawer.DBTool.GetClientIP();
        }
    }
}
