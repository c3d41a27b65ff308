/*
 * Data contracts for statistic and range-classification requests, serialized under one shared
 * namespace with members in a fixed order. An OutStatistic names a statistic type, the field it
 * applies to and the output field name. A SubsectionField pairs a field with a list of Section
 * ranges, each holding start and end values plus includeStart and includeEnd integers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.MapServer.supportClasses
{
    /// <summary>
    /// The namespace and Order values fix element names and sequence on the wire, so they must
    /// match what clients send.
    /// </summary>
    [DataContract(Namespace = "http://www.civ-contracts.example/civ")]
    public class OutStatistic
    {
        [DataMember(Order = 0)]
        public string statisticType { get; set; }

        [DataMember(Order = 1)]
        public string onStatisticField { get; set; }

        [DataMember(Order = 2)]
        public string outStatisticFieldName { get; set; }
    }

    [DataContract(Namespace = "http://www.civ-contracts.example/civ")]
    public class Section
    {
        [DataMember(Order = 0)]
        public int includeStart { get; set; }

        [DataMember(Order = 1)]
        public double start { get; set; }

        [DataMember(Order = 2)]
        public int includeEnd { get; set; }

        [DataMember(Order = 3)]
        public double end { get; set; }
    }

    [DataContract(Namespace = "http://www.civ-contracts.example/civ")]
    public class SubsectionField
    {
        [DataMember(Order = 0)]
        public string subsectionField { get; set; }

        [DataMember(Order = 1)]
        public List<Section> sections { get; set; }
    }
}
