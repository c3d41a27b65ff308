using CityServer.Lawer;

namespace CityServer.GPServer.supportClasses
{
    /// <summary>
    /// The caller's IP that the GP service passes to the GIS server clients (as each service's
    /// supportClasses has it): DBTool.GetClientIP.
    /// </summary>
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
