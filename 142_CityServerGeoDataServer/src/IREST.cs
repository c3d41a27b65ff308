using System.ServiceModel;

namespace CityServer.GeoDataServer
{
    /// <summary>
    /// The service contract of REST; no part holds any of its operations.
    /// </summary>
    [ServiceContract]
    public interface IREST
    {
    }
}
