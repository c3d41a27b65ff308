/*
 * Plain data holders with no behavior or serialization attributes: roaming-path descriptions built
 * from segments and highlight lists, alarm and station records, and Scada data wrappers that pair
 * success and message with sensor collections. Some types expose properties and others public
 * fields. The wrapper constructors create their lists and dictionaries empty so callers can add
 * without null checks, while success and message start as false and null.
 */
using System;
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class RoamPath
    {
        public String pathname { get; set; }

        /// <summary>
        /// The speeds, leanAngle and height are strings, so any arithmetic on them needs parsing
        /// first; pathRoamInfo keeps its speed, distance and height as strings too.
        /// </summary>
        public String strightSpeed { get; set; }

        public String angleSpeed { get; set; }

        public String leanAngle { get; set; }

        public String height { get; set; }

        /// <summary>
        /// This list starts null, like every list in RoamPath, because the class has no
        /// constructor.
        /// </summary>
        public List<highlightInfo> heightlightPoint { get; set; }

        public List<line> lineInfo { get; set; }
    }

    public class highlightInfo
    {
        public String layerName { get; set; }

        public List<double> oid { get; set; }
    }

    public class line
    {
        public String type { get; set; } //line arc

        public List<double> pStart { get; set; }

        public List<double> pEnd { get; set; }

        public List<double> direction { get; set; }

        public double length { get; set; }

        /// <summary>
        /// pIndex is a double, not an int, so any use as a list index needs a conversion.
        /// </summary>
        public double pIndex { get; set; }
    }

    public class pathRoamInfo
    {
        public String pathname { get; set; }

        public String Speed { get; set; }

        public String model { get; set; }

        public String sightDirection { get; set; }

        public String distance { get; set; }

        public String height { get; set; }

        public List<List<double>> pointInfo { get; set; }
    }

    public class AlarmInfo
    {
        public String stationTypeName;   //站点类别

        public String  stationName;   //站点名称

        public String stationID;     //站点ID

        public String shortStationName; //站点简称

        public String sensorName; //传感器名称

        public String shortSensorName; //短传感器名称

        public String sensorID; //传感器ID

        /// <summary>
        /// The limits and the mutation threshold are strings while value and lastValue are doubles,
        /// so comparing a reading against them needs parsing first.
        /// </summary>
        public String uplimit; //上限

        public String lowlimit;  //下限

        public String mutation; //突变阈值

        public int alarm; //传感器状态

        public double value;  //传感器数值

        public double lastValue;  //突变前的传感器值

        public String startTime; //报警开始时间

        public String endTime;  //报警结束时间

        public String x; //报警点x坐标

        public String y; //报警点y坐标

        public String sensorTypeName; //传感器类型名称

        public String formatValue; //规格值

        public String state; //报警状态

        public String firstValue; //启动值
    }

    public class StationType
    {
        public String stationTypeID { get; set; }

        public String stationTypeName { get; set; }
    }

    public class StationDivision
    {
        public String stationDivisionID { get; set; }

        public String stationDivisionName { get; set; }
    }

    public class Station
    {
        public String stationID { get; set; }

        public String stationTypeID { get; set; }

        public String stationNO { get; set; }

        public String stationName { get; set; }

        public String stationAliasName { get; set; }

        public String shortStationName { get; set; }

        public String areaName { get; set; }

        public String address { get; set; }

        public String stationTypeName { get; set; }

        /// <summary>
        /// divisionID (a string) and stationDivisionID (an int) are separate members, and nothing
        /// here keeps them consistent.
        /// </summary>
        public String divisionID { get; set; }

        public double minScale { get; set; }

        public double maxScale { get; set; }

        public double x { get; set; }

        public double y { get; set; }

        public double z { get; set; }

        public String gongyitu { get; set; }

        public int width { get; set; }

        public int height { get; set; }

        public double groundElevation { get; set; }

        public double elevation { get; set; }

        public int stationDivisionID { get; set; }

        public String stationDivisionName { get; set; }

        public String insideViewParam { get; set; }
    }

    /// <summary>
    /// Carries the same members as Station except stationAliasName, but as public fields instead of
    /// properties; nothing here converts between the two.
    /// </summary>
    public class FollowsData
    {
        public String stationID;

        public String stationTypeID  ;

        public String stationNO  ;

        public String stationName  ;

        public String shortStationName ;

        public String areaName  ;

        public String address  ;

        public String stationTypeName  ;

        public String divisionID ;

        public double minScale ;

        public double maxScale ;

        public double x ;

        public double y ;

        public double z ;

        public String gongyitu ;

        public int width ;

        public int height ;

        public double groundElevation ;

        public double elevation ;

        public int stationDivisionID ;

        public String stationDivisionName ;

        public String insideViewParam ;

        /// <summary>
        /// The explicit empty constructor leaves every field at its default: null for strings and
        /// zero for numbers.
        /// </summary>
        public FollowsData()
        {
        }
    }

    public class Follows
    {
        public bool success { get; set; }

        public String message { get; set; }

        public List<Station> getme;

        public Follows()
        {
            getme = new List<Station>();
        }
    }

    public class RealTimeScadaData
    {
        /// <summary>
        /// Keys are strings, so adding an existing key with Add throws ArgumentException, while the
        /// indexer replaces the stored list.
        /// </summary>
        public Dictionary<String, List<Sensor>> sensorList;

        public String stationName;

        public bool success { get; set; }

        public String message { get; set; }

        public RealTimeScadaData()
        {
            sensorList = new Dictionary<String, List<Sensor>>();
        }
    }

    public class RealTimeStationScadaData
    {
        public Dictionary<String, List<Sensor>> stationList;

        public bool success { get; set; }

        public String message { get; set; }

        public RealTimeStationScadaData()
        {
            stationList = new Dictionary<String, List<Sensor>>();
        }
    }

    public class StationScadaData
    {
        /// <summary>
        /// Keyed by Station, which does not override Equals or GetHashCode, so a lookup matches
        /// only the same Station instance and not another object with equal members.
        /// </summary>
        public Dictionary<Station, List<Sensor>> stationList;
        public bool success { get; set; }

        public String message { get; set; }

        public StationScadaData()
        {
            stationList = new Dictionary<Station, List<Sensor>>();
        }
    }

    public class Sensor
    {
        public List<SensorItem> sensorItemList;

        public String sensorTypeName { get; set; }

        public Sensor()
        {
            sensorItemList = new List<SensorItem>();
        }
    }
}
