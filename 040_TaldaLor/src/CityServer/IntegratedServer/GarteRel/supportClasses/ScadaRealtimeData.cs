/*
 * Serializable realtime reading for one tag: the current Time and PV, the previous LastTime and
 * LastPV, and a Delta value. Nothing here computes Delta or ties it to the two readings, so the
 * producer must fill every field consistently.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class ScadaRealtimeData
    {
        [System.Runtime.Serialization.DataMember]
        public int TagID;

        [System.Runtime.Serialization.DataMember]
        public String Time;
        [System.Runtime.Serialization.DataMember]
        public double PV;

        [System.Runtime.Serialization.DataMember]
        public String LastTime;

        [System.Runtime.Serialization.DataMember]
        public double LastPV;

        [System.Runtime.Serialization.DataMember]
        public double Delta;

    }
}
