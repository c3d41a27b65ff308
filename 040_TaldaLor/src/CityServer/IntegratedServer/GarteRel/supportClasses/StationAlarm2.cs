/*
 * Serializable record pairing a station's name and string id with its list of parameter alarms.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using CityServer.Lawer;
    using CityServer.IntegratedServer.GarteRel.supportClasses;

    [DataContract]
    public class StationAlarm2
    {
        public StationAlarm2()
        {
            // Starts Params empty so callers can add entries without a null check.
            this.Params = new List<ParamAlarm2>();
        }

        [DataMember]
        public string StationName;
        [DataMember]
        public string StationID;
        [DataMember]
        public List<ParamAlarm2> Params;
    }
}
