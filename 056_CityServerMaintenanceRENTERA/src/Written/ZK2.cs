// Written from 056's REST, which calls it: the map requests, handed on unchanged to 059's map
// service (CityServer.MapServer).
using System.IO;
using System.ServiceModel.Channels;

namespace CityServer.Maintenance.RENTERA
{
    /// <summary>
    /// Each method creates a new CityServer.MapServer.REST instance per call and returns its result
    /// unchanged.
    /// </summary>
    internal static class ZK2
    {
        /// <summary>
        /// Passes every parameter straight through without checking any of them; null or empty
        /// values reach the map service as given.
        /// </summary>
        internal static Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            return new CityServer.MapServer.REST().GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        /// <summary>
        /// The image export request is forwarded with its parameters in the same order. The
        /// returned stream comes directly from the map service, and closing it is left to the
        /// caller.
        /// </summary>
        internal static Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {
            return new CityServer.MapServer.REST().Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, token);
        }
    }
}
