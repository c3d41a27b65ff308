using System.IO;

namespace CityServer.MapServer
{
    /// <summary>
    /// The pressure contours' values and colours now (the monitoring database's latest pressures), as the
    /// common service (012) works them out for a time.
    /// </summary>
    public partial class REST
    {
        public ContourInfo GetContourInfo(string mapServerName)
        {
            CityServer.Common.supportClasses.ContourInfo contour = new CityServer.Common.REST().GetContourInfo(null, mapServerName);
            return new ContourInfo { isovalues = contour.isovalues, colors = contour.colors };
        }

        public ContourInfo GetContourInfoPost(string mapServerName, Stream requestStream)
        {
            return GetContourInfo(mapServerName);
        }
    }
}
