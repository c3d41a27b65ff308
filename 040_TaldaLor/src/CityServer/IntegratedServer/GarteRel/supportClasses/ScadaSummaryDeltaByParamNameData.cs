/*
 * Pairs a station area and parameter name with a double Delta and its unit string as one
 * serializable row.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class ScadaSummaryDeltaByParamNameData
    {
        [DataMember]
        public String StationArea;

        [DataMember]
        public String ParamName;

        [DataMember]
        public double Delta;

        [DataMember]
        public String ParamUnit;
    }
}
