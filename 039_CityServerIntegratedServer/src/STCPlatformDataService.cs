/*
 * Declares the WCF data contracts, all in one XML namespace, that a city water service returns:
 * station supply summaries, real-time supply figures, SCADA station and sensor readings, sensor
 * history, water level forecasts per pool, raw water sources, and a category tree of sensor
 * classes. Each Get…Result type pairs a success flag and message with a list of records, and its
 * constructor starts that list empty. The DataContractSerializer does not run constructors when it
 * deserializes, so a received message that lacks the list element leaves the list null. The Order
 * values fix the element sequence on the wire.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// One flat record per station that holds plan and finish figures side by side. Every figure is
    /// a double, so a figure that is never set goes out as 0 and is not left out.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetWaterSupplySummaryResultItem
    {
        /// <summary>
        /// Elements are written in ascending Order. Renumbering or inserting members changes the
        /// XML that clients parse, even when no name changes.
        /// </summary>
        [DataMemberAttribute(Order = 0)]
        public string stationID;
        [DataMemberAttribute(Order = 1)]
        public string stationName;
        [DataMemberAttribute(Order = 2)]
        public double X;
        [DataMemberAttribute(Order = 3)]
        public double Y;
        [DataMemberAttribute(Order = 4)]
        public double makePlan;
        [DataMemberAttribute(Order = 5)]
        public double makeFinish;
        [DataMemberAttribute(Order = 6)]
        public double supplyPlan;
        [DataMemberAttribute(Order = 7)]
        public double supplyFinish;
        [DataMemberAttribute(Order = 8)]
        public double rawWaterUsePlan;
        [DataMemberAttribute(Order = 9)]
        public double rawWaterUseFinish;
        [DataMemberAttribute(Order = 10)]
        public double islandStore;
        [DataMemberAttribute(Order = 11)]
        public double islanUsePlan;
        [DataMemberAttribute(Order = 12)]
        public double islanUseFinish;
        [DataMemberAttribute(Order = 13)]
        public double poolTotal;
        [DataMemberAttribute(Order = 14)]
        public double poolNow;

    }

    /// <summary>
    /// Wraps the real-time supply rows. Callers read success and message to tell an empty list
    /// apart from a failed call.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetWaterSupplyRealTimeResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        [DataMemberAttribute(Order = 2)]
        public List<GetWaterSupplyRealTimeResultItem> itemList;

        /// <summary>
        /// Creating the list here means a result built in code and sent with no rows serializes an
        /// empty itemList element, not a missing one.
        /// </summary>
        public GetWaterSupplyRealTimeResult()
        {
            this.itemList = new List<GetWaterSupplyRealTimeResultItem>();
        }
    }
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetWaterSupplyRealTimeResultItem
    {
        [DataMemberAttribute(Order = 0)]
        public string stationID;
        [DataMemberAttribute(Order = 1)]
        public string stationName;
        [DataMemberAttribute(Order = 2)]
        public double X;
        [DataMemberAttribute(Order = 3)]
        public double Y;
        [DataMemberAttribute(Order = 4)]
        public double makeWater;
        [DataMemberAttribute(Order = 5)]
        public double makeWaterLoad;
        [DataMemberAttribute(Order = 6)]
        public double poolNow;
        [DataMemberAttribute(Order = 7)]
        public double poolLevel;
        [DataMemberAttribute(Order = 8)]
        public double poolLoad;
        /// <summary>
        /// rawWaterState is free text, unlike the numeric readings beside it. Its values are
        /// whatever the producer writes.
        /// </summary>
        [DataMemberAttribute(Order = 9)]
        public string rawWaterState;
    }

    /// <summary>
    /// Two levels of nesting: the result holds stations, and each RealTimeScadaStation holds its
    /// own sensor list, which its constructor starts empty.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetRealTimeScadaResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        [DataMemberAttribute(Order = 2)]
        public List<RealTimeScadaStation> stationItemList;

        public GetRealTimeScadaResult()
        {
            this.stationItemList = new List<RealTimeScadaStation>();
        }
    }

    [DataContract(Namespace = "http://contracts.example/civ")]
    public class RealTimeScadaStation
    {
        /// <summary>
        /// stationID is an int here but a string in the water-supply items, so matching stations
        /// across the two contracts needs a conversion.
        /// </summary>
        [DataMemberAttribute(Order = 0)]
        public int stationID;
        [DataMemberAttribute(Order = 1)]
        public string stationName;
        [DataMemberAttribute(Order = 2)]
        public double X;
        [DataMemberAttribute(Order = 3)]
        public double Y;
        [DataMemberAttribute(Order = 4)]
        public List<RealTimeScadaSensor> sensorItemList;
        public RealTimeScadaStation()
        {
            this.sensorItemList = new List<RealTimeScadaSensor>();
        }
    }

    /// <summary>
    /// Carries one sensor's latest reading together with display metadata. The class names and the
    /// style and format strings are plain text with no link to the SecondClass objects in the
    /// category tree.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class RealTimeScadaSensor
    {
        [DataMemberAttribute(Order = 0)]
        public int sensorID;
        [DataMemberAttribute(Order = 1)]
        public string sensorName;
        [DataMemberAttribute(Order = 2)]
        public string sensorShortName;
        [DataMemberAttribute(Order = 3)]
        public int indexOrder;
        /// <summary>
        /// lastTime is a string, and nothing here checks or parses its format.
        /// </summary>
        [DataMemberAttribute(Order = 4)]
        public string lastTime;
        [DataMemberAttribute(Order = 5)]
        public double lastValue;
        [DataMemberAttribute(Order = 6)]
        public string unit;
        [DataMemberAttribute(Order = 7)]
        public string firstClassName;
        [DataMemberAttribute(Order = 8)]
        public string secondClassName;
        [DataMemberAttribute(Order = 9)]
        public string secondClassShortName;
        [DataMemberAttribute(Order = 10)]
        public string style;
        [DataMemberAttribute(Order = 11)]
        public string format;

        /// <summary>
        /// This is the only constructor, so code that builds a sensor must pass all twelve values
        /// in this order. Deserialization skips it and sets the fields directly.
        /// </summary>
        public RealTimeScadaSensor(int sensorID, string sensorName, string sensorShortName, int indexOrder, string lastTime, double lastValue, string unit, string firstClassName,
            string secondClassName, string secondClassShortName, string style, string format)
        {
            // Plain field-by-field copy. Parameter k goes to the member of the same name, with no
            // checks or defaults.
            this.sensorID = sensorID;
            this.sensorName = sensorName;
            this.sensorShortName = sensorShortName;
            this.indexOrder = indexOrder;
            this.lastTime = lastTime;
            this.lastValue = lastValue;
            this.unit = unit;
            this.firstClassName = firstClassName;
            this.secondClassName = secondClassName;
            this.secondClassShortName = secondClassShortName;
            this.style = style;
            this.format = format;
        }
    }

    /// <summary>
    /// Wraps a time series for history queries. itemList keeps the order in which the producer adds
    /// points.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetHistoryScadaResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        [DataMemberAttribute(Order = 2)]
        public List<HistoryScadaItem> itemList;

        public GetHistoryScadaResult()
        {
            this.itemList = new List<HistoryScadaItem>();
        }
    }
    /// <summary>
    /// One history point. valueTime is text like lastTime, so ordering or parsing it is left to the
    /// consumer.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class HistoryScadaItem
    {
        [DataMemberAttribute(Order = 0)]
        public string valueTime;
        [DataMemberAttribute(Order = 1)]
        public double value;

    }

    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetWaterLevelForecastResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        /// <summary>
        /// poolList has the same Order as message. When Orders tie, the serializer orders members
        /// alphabetically, so message is still written before poolList.
        /// </summary>
        [DataMemberAttribute(Order = 1)]
        public List<WaterLevelForecastPool> poolList;

        public GetWaterLevelForecastResult()
        {
            this.poolList = new List<WaterLevelForecastPool>();
        }
    }
    /// <summary>
    /// Groups forecast items under an integer poolID, and one result can carry several pools.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class WaterLevelForecastPool
    {
        [DataMemberAttribute(Order = 0)]
        public int poolID;
        [DataMemberAttribute(Order = 1)]
        public List<WaterLevelForecastItem> itemList;

        public WaterLevelForecastPool()
        {
            this.itemList = new List<WaterLevelForecastItem>();
        }
    }

    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetRawWaterInfoResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        [DataMemberAttribute(Order = 2)]
        public List<RawWaterInfo> rawWaterInfoList;

        public GetRawWaterInfoResult()
        {
            this.rawWaterInfoList = new List<RawWaterInfo>();
        }
    }
    /// <summary>
    /// waterYield is numeric, while every figure in the nested WaterSource is a string. Arithmetic
    /// on the source values needs parsing first.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class RawWaterInfo
    {
        [DataMemberAttribute(Order = 0)]
        public string position;
        [DataMemberAttribute(Order = 1)]
        public double waterYield;
        [DataMemberAttribute(Order = 2)]
        public WaterSource waterSource;
    }
    /// <summary>
    /// All five members are strings, so units and number formats pass through unchecked.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class WaterSource
    {
        [DataMemberAttribute(Order = 0)]
        public string position;
        [DataMemberAttribute(Order = 1)]
        public string area;
        [DataMemberAttribute(Order = 2)]
        public string effectiveStorage;
        [DataMemberAttribute(Order = 3)]
        public string currentAllowance;
        [DataMemberAttribute(Order = 4)]
        public string reservoirCapacity;
    }

    /// <summary>
    /// Returns a four-level tree: category, then FirstClass, then SecondClass, then SensorClass.
    /// Each level's constructor starts its child list empty.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class GetClassByCategoryResult
    {
        [DataMemberAttribute(Order = 0)]
        public bool success;
        [DataMemberAttribute(Order = 1)]
        public string message;
        [DataMemberAttribute(Order = 2)]
        public List<FirstClassListdeList> firstClassListdeList;

        public GetClassByCategoryResult()
        {
            this.firstClassListdeList = new List<FirstClassListdeList>();
        }
    }

    [DataContract(Namespace = "http://contracts.example/civ")]
    public class FirstClassListdeList
    {
        [DataMemberAttribute(Order = 0)]
        public string Category;
        /// <summary>
        /// Order jumps from 0 to 2. Only relative order matters, so Category is still written
        /// before firstClassList.
        /// </summary>
        [DataMemberAttribute(Order = 2)]
        public List<FirstClass> firstClassList;

        public FirstClassListdeList()
        {
            this.firstClassList = new List<FirstClass>();
        }
    }
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class FirstClass
    {
        [DataMemberAttribute(Order = 0)]
        public string firstClassName;
        [DataMemberAttribute(Order = 1)]
        public List<SecondClass> secondClassList;

        public FirstClass()
        {
            this.secondClassList = new List<SecondClass>();
        }
    }

    /// <summary>
    /// style and format here repeat the fields of the same names on SensorClass and
    /// RealTimeScadaSensor, which lets each level carry its own display settings.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class SecondClass
    {
        [DataMemberAttribute(Order = 0)]
        public string secondClassName;
        [DataMemberAttribute(Order = 1)]
        public string secondClassShortName;
        [DataMemberAttribute(Order = 2)]
        public string style;
        [DataMemberAttribute(Order = 3)]
        public string format;
        [DataMemberAttribute(Order = 4)]
        public List<SensorClass> sensorList;

        public SecondClass()
        {
            this.sensorList = new List<SensorClass>();
        }
    }

    /// <summary>
    /// Leaf of the category tree. It identifies a sensor and how to show it, but holds no reading.
    /// Values come from RealTimeScadaSensor or HistoryScadaItem.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class SensorClass
    {
        [DataMemberAttribute(Order = 0)]
        public int sensorID;
        [DataMemberAttribute(Order = 1)]
        public string sensorName;
        [DataMemberAttribute(Order = 2)]
        public string sensorShortName;
        [DataMemberAttribute(Order = 3)]
        public string style;
        [DataMemberAttribute(Order = 4)]
        public string format;
    }
}
