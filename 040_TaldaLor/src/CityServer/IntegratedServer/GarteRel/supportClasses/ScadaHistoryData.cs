/*
 * Serializable row for one historical reading: an integer TagID, a Time string with no format
 * enforced here, and the double value PV.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class ScadaHistoryData
    {
        [System.Runtime.Serialization.DataMember]
        public int TagID;

        [System.Runtime.Serialization.DataMember]
        public String Time;

        [System.Runtime.Serialization.DataMember]
        public double PV;
    }
}
