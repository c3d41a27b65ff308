/*
 * Declares report data containers with no behavior: duty headers, daily water and pressure series,
 * check notes and shift records. Each class here that holds a list creates it empty in its
 * constructor, so those lists are not null after construction.
 */
using CityServer.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class ReportData
    {
        public string caretaker;    //值班人
        public string dispatcher;   //调度员
        public string time; //时间
    }

    public class DailyWater
    {
        public string type;
        /// <summary>
        /// Values are bare doubles with no times attached, unlike the ValueItem lists below.
        /// </summary>
        public List<double> data;
        public DailyWater()
        {
            data = new List<double>();
        }
    }

    public class WaterSupplyItem
    {
        public string sensorID;
        public string time;
        public double value;
    }

    public class DailyPressureItem
    {
        public string stationName;
        public string stationID;
        public string stakeMark;
        public string pipeElevation;
        public string sensorID;
        public string sensorName;
        /// <summary>
        /// The daily and alarm limits are strings, not numbers, so comparing them with readings
        /// needs a parse first.
        /// </summary>
        public string dailyMax;
        public string dailyMin;
        public string alarmMax;
        public string alarmMin;
        public List<ValueItem> data;
        public DailyPressureItem()
        {
            data = new List<ValueItem>();
        }
    }

    public class DailyWaterSupplyItem
    {
        public string stationName;
        public string stationID;
        public List<ValueItem> data;
        public DailyWaterSupplyItem()
        {
            data = new List<ValueItem>();
        }
    }

    public class checkInfoItem
    {
        public string PersonOnDuty; //值班人
        public string reviewer; //审核人
        public string PersonOnCheck;    //巡检人
        public string remarks;  //备注
    }

    public class ValueItem
    {
        public string time;
        /// <summary>
        /// value is a string here, while WaterSupplyItem.value is a double.
        /// </summary>
        public string value;
    }

    public class DailyData
    {
        public string stationName;
        public string gsl;
        public string hdl;
        public string dh;
        public string yewei;
        public string zmdhdl;
    }

    /// <summary>
    /// ShiftItem records two people for each time, while ShiftItemNew records one name together
    /// with its shift and station.
    /// </summary>
    public class ShiftItem
    {
        public string time;
        public string jiaobanren;
        public string jiebanren;
    }

    public class ShiftItemNew
    {
        public string time;
        public string name;
        public string shift;
        public string stationName;
    }
}
