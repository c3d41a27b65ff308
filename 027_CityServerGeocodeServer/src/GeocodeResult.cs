/*
 * Data contracts for a geocoding reply: a GeocodeResult holds a count, a list of matched Candidate
 * objects and a spatial reference. Each Candidate holds a name, a point, a score, attributes and
 * an extent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;
using System.ServiceModel;

namespace CityServer.GeocodeServer
{
    [DataContract(Namespace = "http://www.civgis.example/civ")]
    public class Candidate
    {
        [DataMember]
        public string address { get; set; }

        [DataMember]
        public MapPoint location { get; set; }

        [DataMember]
        public double score { get; set; }
        [DataMember]
        public object attributes { get; set; }
        [DataMember]
        public Extent extent { get; set; }
    }

    [DataContract(Namespace = "http://www.civgis.example/civ")]
    public class GeocodeResult
    {
        /// <summary>
        /// Explicit Order values fix the JSON member sequence as total, candidates,
        /// spatialReference. Candidate members carry no Order, so they serialize alphabetically.
        /// </summary>
        [DataMember(Order = 1)]
        public int total { get; set; }
        [DataMember(Order = 2)]
        public List<Candidate> candidates { get; set; }
        [DataMember(Order = 3)]
        public SpatialReference spatialReference { get; set; }
    }    
}
