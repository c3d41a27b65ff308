using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.GPServer
{
    /// <summary>
    /// The operations of the GP contract that no file of the part holds and whose work is not yet
    /// written; each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Message DrainVertSurfaceAnly(string mapServerName, string objectInfo) => throw Pending();
        public Message DrainVertSurfaceAnlyPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message TotalPatrolPipeLenByArea(string mapServerName, string startDate, string endDate, string areaName) => throw Pending();
        public Message UpdatePatrolRegInfo(string mapServerName) => throw Pending();
        public Message UpdatePatrolRegInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message VertSurfaceAnly(string mapServerName, string objectInfo) => throw Pending();
        public Message VertSurfaceAnlyPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message WaterCloseCoverage(string mapServerName, string strValveInfo) => throw Pending();
        public Message WaterCloseSearch(string mapServerName, string strValveInfo) => throw Pending();
    }
}
