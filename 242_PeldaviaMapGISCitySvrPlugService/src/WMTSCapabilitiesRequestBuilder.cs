/*
 * Builds a WMTS 1.0.0 GetCapabilities request for a named tile service; the constructor only fills
 * three fixed entries in the base builder's query parameters.
 */
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class WMTSCapabilitiesRequestBuilder : RequestBuilder
    {
        public WMTSCapabilitiesRequestBuilder(string tileName)
            : base(tileName)
        {
            initializeParams();
        }

        private void initializeParams()
        {
            queryParameters["SERVICE"] = "WMTS";
            queryParameters["VERSION"] = "1.0.0";
            queryParameters["REQUEST"] = "GetCapabilities";
        }

    }
}
