/*
 * Serializable alarm record. Every member except the Int32 Duration is a string, so the alarm time
 * and the other values travel as text, and this type enforces no format on them.
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [DataContract]
    public class AlarmInfo
    {
        [DataMember]
        public String ID;

        [DataMember]
        public String StationName;

        [DataMember]
        public String ParamName;

        [DataMember]
        public String AlarmTime;

        [DataMember]
        public Int32 Duration;

        [DataMember]
        public String PV;

        [DataMember]
        public String Flag;
    }
}
