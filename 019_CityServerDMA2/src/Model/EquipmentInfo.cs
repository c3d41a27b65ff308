/*
 * A flat record for one sensor reading and where it sits; every field, including times, coordinate
 * and duration, is a string.
 */
using System;

namespace CityServer.DMA2.Model
{
    public class EquipmentInfo
    {
        public string SensorID;
        public string Value;
        public string Flag;
        public string StationName;
        public string Name;
        public string Type;
        public string coordinate;
        public string startTime;
        public string endTime;
        public string AreaName;
        public string duration;
    }
}
