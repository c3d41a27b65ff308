namespace CityServer.Bridge
{
    /// <summary>
    /// The bridge service that BridgeServer serves: Echo answers the text it is given (BridgeServer.IsLive
    /// checks the server with it).
    /// </summary>
    public class BridgeImpl : BridgeService.Iface
    {
        public string Echo(string msg)
        {
            return msg;
        }
    }
}
