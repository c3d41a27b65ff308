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

        public System.ServiceModel.Channels.Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld) => throw Pending();
        public Stream ExportPatrolLinCover(string mapServerName, string startTime, string endTime, string mapExtent, int width, int height, string bCoverd, string projectName ) => throw Pending();
        public Stream ExportPatrolLinCoverForWeb4(string mapServerName, string startTime, string endTime, string bbox, string size, string bCoverd, string projectName) => throw Pending();
        public Stream ExportPipeNetHealth(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public Stream ExportPipeNetHealthForWeb4(string mapServerName, string bbox, string size) => throw Pending();
        public Stream ExportPipeNetHealthNew(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId, string type, string sections, string staDateField, string startTime, string endTime) => throw Pending();
        public Message StatisticsPipenetCount(string mapServerName, string layerId, string type, string staDateField, string startTime, string endTime) => throw Pending();
        public Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader) => throw Pending();
    }
}
