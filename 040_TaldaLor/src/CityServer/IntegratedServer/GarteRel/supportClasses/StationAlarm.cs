/*
 * Serializable alarm for one station: its name and ID, a double Value and a message string, with
 * no link between them enforced here.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract]
    public class StationAlarm
    {
        [System.Runtime.Serialization.DataMember]
        public string StationName;

        [System.Runtime.Serialization.DataMember]
        public string StationID;

        [System.Runtime.Serialization.DataMember]
        public double Value;

        [System.Runtime.Serialization.DataMember]
        public string AlarmMessage;
    }
}
