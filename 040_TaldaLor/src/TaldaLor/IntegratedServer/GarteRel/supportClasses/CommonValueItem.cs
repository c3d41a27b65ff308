/*
 * One sensor reading with station and sensor identity, lastValue and lastTime, fAlarm, and style,
 * format and unit hints. Every field is a string except the bool invalid.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class CommonValueItem
    {
        public String stationID;
        public String stationName;
        public String sensorID;
        public String sensorName;
        public String lastValue;
        public String lastTime;
        public String fAlarm;
        public bool invalid;
        public String style;
        public String format;
        public String unit;

        public CommonValueItem()
            : base()
        {

        }

        /// <summary>
        /// Sets only these five fields. stationID, sensorName, lastValue, lastTime and fAlarm stay
        /// null, and invalid stays false, until something fills them later.
        /// </summary>
        public CommonValueItem(String stationName, String sensorID, String style, String format, String unit)
        {
            this.stationName = stationName;
            this.sensorID = sensorID;
            this.style = style;
            this.format = format;
            this.unit = unit;
        }
    }
}
