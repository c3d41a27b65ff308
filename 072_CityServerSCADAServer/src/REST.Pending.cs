using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The operations of the contract whose work no file of the part shows (what they read, from where):
    /// the syncs from the secondary water supply's, the PS and the KT systems, and the crossing points of the
    /// areas' boundaries with a map's pipes; each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Message SynSecWaterSupplyData() => throw Pending();
        public Message CalculateArealineintersectPoints(string MapName) => throw Pending();
        public Status SyncScada_PS() => throw Pending();
        public Status SyncScada_KT() => throw Pending();
    }
}
