/*
 * Plain data-holder classes with public fields and no behaviour, grouped by subject: generic
 * results, hydrant data, map areas, saved query conditions, monitoring-station products and
 * weather responses. Several classes nest others, such as WeatherDataSource to WeatherDataInfo to
 * WeatherDaily to WeatherDay and WeatherNight, or HydrantData to HydrantItemData. Their
 * constructors create those children, so a new instance starts with empty lists and child objects
 * rather than null. Other list fields, such as MapShowArea.layers, ContourInfo's lists and the
 * sensor lists, start null. Most values are strings, so callers parse numbers and times
 * themselves.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HPSF;
using System.Data.OracleClient;
using System.ServiceModel;
using CityServer.DataTypes;
using Microsoft.Win32;
namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// Ten string fields and no constructor, so every field starts null until assigned.
    /// </summary>
    public class RowData
    {
        public string fq;
        public string id;
        public string name;
        public string position;
        public string pq;
        public string sensor;
        public string station;
        public string type;
        public string xh;
        public string zdbh;
    }

    /// <summary>
    /// Extends BaseInfo with a Response list; the constructor creates the list, so a new instance
    /// holds zero readings rather than null.
    /// </summary>
    public class CZRealData : BaseInfo
    {
        public List<RealData> Response;
        public CZRealData()
        {
            Response = new List<RealData>();
        }
    }
    /// <summary>
    /// One reading whose value and time are both kept as text; callers convert them as needed.
    /// </summary>
    public class RealData
    {
        public string Id;
        public string Value; 
        public string Time;
    }
    /// <summary>
    /// Result envelope with an integer ret, a message and data carried as a single string, so any
    /// structured payload in data must be parsed separately.
    /// </summary>
    public class BaseResult
    {
        public int ret;
        public string message;
        public string data;
    }
    /// <summary>
    /// 消火栓基础数据
    /// </summary>
    public class HydrantBaseData
    {
        public string deviceId;
        public string type;
        public string assetid;
        public string position;
        public string address;
    }
    /// <summary>
    /// 消火栓实时数据
    /// </summary>
    public class HydrantRealData
    {
        public string deviceId;
        public string assetid;
        /// <summary>
        /// Created empty in the constructor, so readings can be added to a new instance without a
        /// null check.
        /// </summary>
        public List<HydrantValueData> real;
        public HydrantRealData()
        {
            real = new List<HydrantValueData>();
        }
    }
    /// <summary>
    /// 消火栓实时数据子类
    /// </summary>
    public class HydrantValueData
    {
        public string s;
        /// <summary>
        /// Typed as object, so the stored value can be of any type; readers must check or convert
        /// it before use.
        /// </summary>
        public object v;
        public string t;
    }
    /// <summary>
    /// 消火栓时间数据
    /// </summary>
    public class HydrantData
    {
        public string ret_code;
        public string ret_info;
        /// <summary>
        /// Created empty by the constructor; a new HydrantData holds zero items.
        /// </summary>
        public List<HydrantItemData> ret_data;
        public HydrantData()
        {
            ret_data = new List<HydrantItemData>();
        }
    }
    /// <summary>
    /// 消火栓时间子类
    /// </summary>
    public class HydrantItemData
    {
        public string assetid;
        public string deviceid;
        public string uploadTime;
        public string devStatus;
        public string signal;
        public string alarm;
        /// <summary>
        /// Measurements such as flowValue, voltage and waterPress are strings here; convert them
        /// before comparing or doing arithmetic.
        /// </summary>
        public string flowValue;
        public string lockStatus;
        public string voltage;
        public string waterPress;
    }
    public class HdAuthResult
    {
        public string access_token;
        public string token_type;
        public string error;
    }
    public class MapShowArea
    {
        public string name;
        public string gonghao;
        public Polygon area;
        /// <summary>
        /// No constructor sets this, so it stays null on a new instance until assigned.
        /// </summary>
        public List<MapShowAreaLayer> layers;
    }
    public class MapShowAreaLayer
    {
        public int id;
        public string name;
        public string geometryType;
        public string where;
        public string icon;
    }
    public class PipeNetHealthData
    {
        public string indexName;
        public string condition;
        public string indexLevels;
        public double createtime;
    }
    public class FileEntityList
    {
        public string r_object_id;
        public string c_doc_numbe;
        public string c_title;
    }
    public class SmsDraftItem
    {
        public string id;
        public string title;
        public string oper;
        public string operDepart;
        public string smsContent;
        public string recordTime;
        /// <summary>
        /// gsNum is the only integer field in this item; every other field is a string.
        /// </summary>
        public int gsNum;
    }
    public class SqlConditionData
    {
        public string name;
        public string condition;
        public double createtime;
    }
    public class StatisticsConditionData
    {
        public string name;
        public string layerName;
        public string condition;
        public string outStatistics;
        public string groupByFieldsForStatistics;
        public string geometry;
        public string geometryType;
        public double createtime;
    }
    public class ShuiZhiMonitorProductItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string ph;
        public string zhuodu;
        public string yulv;
        public string address;
        /// <summary>
        /// The three sensor lists are not created by any constructor and start null.
        /// </summary>
        public List<SensorProductInfo> phSensor;
        public List<SensorProductInfo> zhuoduSensor;
        public List<SensorProductInfo> yulvSensor;
    }
    public class SensorProductInfo
    {
        public string stationName;
        public string sensorID;
        public string sensorName;
        public string time;
        public string style;
        public string format;
        public string unit;
    }
    /// <summary>
    /// 压力泵站监控数据的返回结果类
    /// </summary>
    public class CompressorStationMonitorProductItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string address;
        /// <summary>
        /// Starts null; no constructor creates it.
        /// </summary>
        public List<CompressorStationSensorInfo> ylSensor;
    }
    public class CompressorStationSensorInfo
    {
        public string sensorID;
        public string sensorName;
        public string style;
        public string format;
        public string unit;
        public string lastValue;
        public string lastTime;
        public string formatValue;
        public string uplimit;
        /// <summary>
        /// Values and limits are strings, so comparing lastValue against uplimit or lowlimit needs
        /// numeric parsing first.
        /// </summary>
        public string lowlimit;  
    }
    public class ContourInfo
    {
        /// <summary>
        /// Both lists start null, and nothing in this class keeps their lengths in step.
        /// </summary>
        public List<double> isovalues;
        public List<string> colors;
    }
    #region 天气接口返回数据格式
    /// <summary>
    /// Flat record with current conditions plus three numbered forecast slots, First, Second and
    /// Third. Each slot has temperature, forecast, wind and two picture fields. It has no link to
    /// the nested WeatherDataSource types.
    /// </summary>
    public class WeatherData
    {
        public string province;
        public string cityName;
        public string cityCode;
        public string cityPicture;
        public string realtime;
        public string currentTemperature;
        public string temperatureFirst;
        public string forcastFirst;
        public string windDescripFirst;
        public string presentPictureFirst;
        public string futurePictureFirst;
        public string temperatureSecond;
        public string forcastSecond;
        public string windDescripSecond;
        public string presentPictureSecond;
        public string futurePictureSecond;
        public string temperatureThird;
        public string forcastThird;
        public string windDescripThird;
        public string presentPictureThird;
        public string futurePictureThird;

    }


    /// <summary>
    /// Base for WeatherDataSource, CityResult and CityResultNew, which all inherit status and msg
    /// from it.
    /// </summary>
    public class BaseReult
    {
        public string status;
        public string msg;
    }

   

    public class WeatherDataSource:BaseReult
    {
        public WeatherDataInfo result;
        public WeatherDataSource()
        {
            // Creates an empty WeatherDataInfo, so result is not null on a new instance.
            result = new WeatherDataInfo();
        }
    }

    public class WeatherDataInfo
    {
        public string city;
        public string date;
        public string week;
        public string weather;
        public string temphigh;
        public string templow;
        public string img;
        public string windpower;
        public List<WeatherDaily> daily;

        public WeatherDataInfo()
        {
            // Creates the daily list empty; each WeatherDaily added brings its own day and night
            // parts.
            daily = new List<WeatherDaily>();
        }
    }

    public class WeatherDaily
    {
        public string date;
        public string week;
        public string sunrise;
        public string sunset;
        public WeatherDay day;
        public WeatherNight night;
        public WeatherDaily()
        {
            // Creates empty day and night objects, so both can be filled field by field without
            // null checks.
            day = new WeatherDay();
            night = new WeatherNight();
        }
    }

    public class WeatherDay
    {
        public string weather;
        public string temphigh;
        public string img;
        public string winddirect;
        public string windpower;
    }

    public class WeatherNight
    {
        public string weather;
        public string templow;
        public string img;
        public string winddirect;
        public string windpower;
    }

    public class CityResult:BaseReult
    {
        public string dataCount;
        /// <summary>
        /// Keyed by int; Dictionary.Add throws on a duplicate key, while assigning through the
        /// indexer replaces the earlier entry.
        /// </summary>
        public Dictionary<int,CityInfo> datas;

        public CityResult()
        {
            datas = new Dictionary<int, CityInfo>();
        }
    }

    public class CityInfo
    {
        public string weaid;
        public string citynm;
        public string cityid;
        public string area_1;
        public string area_2;
        public string area_3;
    }

    #endregion

   
    #region 未来一周天气解析

    /// <summary>
    /// Wraps a CityResultNew with its own success string, so a response carries success here and
    /// status and msg inside result.
    /// </summary>
    public class WeatherWeek
    {
        public string success;
        public CityResultNew result;

        public WeatherWeek()
        {
            this.result = new CityResultNew();
        }
    }

    public class CityResultNew : BaseReult
    {
        public string dataCount;
        /// <summary>
        /// Same shape as CityResult.datas but under the name dtList; a new instance starts with an
        /// empty dictionary.
        /// </summary>
        public Dictionary<int, CityInfo> dtList;

        public CityResultNew()
        {
            dtList = new Dictionary<int, CityInfo>();
        }
    }

    #endregion
}
