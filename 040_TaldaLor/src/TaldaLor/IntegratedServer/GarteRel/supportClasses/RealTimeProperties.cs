/*
 * Alarm data contracts grouped by parameter. ParamAlarm carries a parameter name with a list of
 * StationAlarm entries, while ParamAlarm2 is a flat record pairing one parameter with a numeric
 * value and a message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [DataContract]
    public class ParamAlarm
    {
        [DataMember]
        public String ParamName;

        [DataMember]
        public List<StationAlarm> Stations;

        /// <summary>
        /// Creates the Stations list so entries can be added straight away.
        /// </summary>
        public ParamAlarm()
        {
            this.Stations = new List<StationAlarm>();
        }
    }

    [DataContract]
    public class ParamAlarm2
    {
        [DataMember]
        public String ParamName;

        [DataMember]
        public double Value;

        [DataMember]
        public String AlarmMessage;
    }
}
