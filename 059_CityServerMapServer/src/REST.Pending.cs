using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;

namespace CityServer.MapServer
{
    /// <summary>
    /// The operations of the map service contract that no file of the part holds and whose work
    /// is not yet written; each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Stream ExportPipeNetHealthNew(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId, string type, string sections, string staDateField, string startTime, string endTime) => throw Pending();
        public Message StatisticsPipenetCount(string mapServerName, string layerId, string type, string staDateField, string startTime, string endTime) => throw Pending();
    }
}
