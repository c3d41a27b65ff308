/*
 * Carries one alarm record across a data-contract boundary: tag and parameter, the reading PV and
 * its LimitPV, an int Flag, the station name, and start and end times kept as plain strings. Only
 * members marked DataMember are serialized.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract]
    public class RealAlarm
    {
        [System.Runtime.Serialization.DataMember]
        public string TagID;

        [System.Runtime.Serialization.DataMember]
        public string ParamName;

        [System.Runtime.Serialization.DataMember]
        public double PV;

        /// <summary>
        /// No range or meaning is enforced for Flag here; it holds whatever the producer assigns.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int Flag;

        [System.Runtime.Serialization.DataMember]
        public string AlarmStartTime;

        [System.Runtime.Serialization.DataMember]
        public string AlarmEndTime;

        [System.Runtime.Serialization.DataMember]
        public double LimitPV;

        [System.Runtime.Serialization.DataMember]
        public string StationName;

    }
}
