/*
 * Carries a layer name, count and content, all kept as strings.
 */
namespace CityServer.AuxDataServer.supportClasses
{
    public class AuxDataQueryResult{
        public string layerName;
        public string count;
        public string content;

    }
}
