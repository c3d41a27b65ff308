/*
 * Shapes for a paged real-time value reply and its request parameters. The result wraps one item,
 * and that item holds paging numbers and groups of sensors carrying id, time and value readings.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.supportClasses
{
    public class GetRealTimeValueResult
    {
        public GetRealTimeValueItem Response;
        /// <summary>
        /// Constructors down the chain create each nested object and list, so a new result can be
        /// filled without null checks as far as the Sensors lists.
        /// </summary>
        public GetRealTimeValueResult()
        {
            Response = new GetRealTimeValueItem();
        }
    }

    public class GetRealTimeValueItem
    {
        public List<GMSensors> Data;
        public int Total;
        public int From;
        public int Size;
        public GetRealTimeValueItem()
        {
            Data = new List<GMSensors>();
        }
    }
    public class GMSensors
    {
        public List<GMSensorItem> Sensors;
        public GMSensors()
        {
            Sensors = new List<GMSensorItem>();
        }
    }
    public class GMSensorItem
    {
        public String Id;
        public String Time;
        public double Value;
    }

    public class Param
    {
        public String Token;
        public int From;
        public int Size;
        public int Total;
    }
}
