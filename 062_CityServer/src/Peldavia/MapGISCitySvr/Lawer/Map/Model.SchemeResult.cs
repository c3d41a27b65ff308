/*
 * Reuses LayerInfo's data contract unchanged, adding no members of its own.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://maps.example/civ")]
    public class SchemeResult : LayerInfo
    {
        public SchemeResult()
        {
        }
    }
}
