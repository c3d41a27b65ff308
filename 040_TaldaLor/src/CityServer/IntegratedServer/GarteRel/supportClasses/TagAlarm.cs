/*
 * Serializable alarm for one parameter at a station: the reading PV, its limit LimitPV, an int
 * Flag, and the alarm time kept as a string.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract]
    public class TagAlarm
    {
        [System.Runtime.Serialization.DataMember]
        public string StationID;

        [System.Runtime.Serialization.DataMember]
        public string StationName;

        [System.Runtime.Serialization.DataMember]
        public string ParamName;

        [System.Runtime.Serialization.DataMember]
        public double PV;

        [System.Runtime.Serialization.DataMember]
        public int Flag;

        /// <summary>
        /// Unlike RealAlarm, this record holds a single AlarmTime rather than start and end times.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string AlarmTime;

        [System.Runtime.Serialization.DataMember]
        public double LimitPV;
    }

}
