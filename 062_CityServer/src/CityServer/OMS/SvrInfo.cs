/*
 * Holds one Server entry of ServiceConfig.xml; SvrTool.Refresh fills these fields from the
 * same-named child elements and keys them by ServiceName.
 */
using System.ServiceModel;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Web.Caching;

namespace CityServer.OMS
{
    public class SvrInfo
    {
        public string ServiceName;
        public string Describe;
        public string ConfigFile;
        public string Aux1;
        public string Aux2;
        public string Aux3;
    }
}
