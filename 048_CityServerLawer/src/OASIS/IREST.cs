using System.ServiceModel;

namespace CityServer.Lawer.OASIS
{
    /// <summary>
    /// The service contract that 129's case management service (CityServer.Sydaza.CaseManage.REST)
    /// implements; no part holds any of its operations.
    /// </summary>
    [ServiceContract]
    public interface IREST
    {
    }
}
