/*
 * Declares plain data holders for monitoring stations, sensors, lab sampling results and pressure
 * points. None has methods. The only logic is in constructors that start each list field empty, so
 * callers can add entries without a null check, plus SensorInfo's explicit false default for
 * delay. Most members are public string fields, so readings and coordinates travel as text.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// A single time/value pair, both kept as strings with no parsing here.
    /// </summary>
    public class HistoryDataItem
    {
        public string time;
        public string value;
    }

    /// <summary>
    /// Each reading string (ph, zhuodu, yulv) has a SensorInfo field with the same prefix, so a
    /// value and its sensor metadata travel together.
    /// </summary>
    public class ShuiZhiMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string ph;
        public string zhuodu;
        public string yulv;
        public string address;
        //新增的实时数据推送
        public SensorInfo phSensor;
        public SensorInfo zhuoduSensor;
        public SensorInfo yulvSensor;
    }

    /// <summary>
    /// Station with an open-ended sensor list, instead of the fixed reading fields used by the
    /// other station classes.
    /// </summary>
    public class MonitorList
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string address;
        public List<MonitorItemInfo> sensor;

        /// <summary>
        /// sensor starts as an empty list, so it is never null after construction.
        /// </summary>
        public MonitorList()
        {
            this.sensor = new List<MonitorItemInfo>();
        }
    }

    /// <summary>
    /// lastValue is numeric, while formatValue, uplimit and lowlimit are strings. alarm is an int
    /// whose values are not assigned anywhere in this code.
    /// </summary>
    public class MonitorItemInfo
    {
        public string sensorID;
        public string sensorName;
        public string sensorTypeName;
        public string style;
        public string unit;
        public double lastValue;
        public string lastTime;
        public string formatValue;
        public string uplimit;
        public string lowlimit;
        public int alarm;
    };


    /// <summary>
    /// Single-reading station: yali with its matching yaliSensor.
    /// </summary>
    public class ShuiYaMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string yali;
        public string address;
        public SensorInfo yaliSensor;
    }

    /// <summary>
    /// Two readings, shunshi and leiji, each paired with a sensor, plus dailyFlow as a separate
    /// string with no sensor.
    /// </summary>
    public class ShuiLiangMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string shunshi;
        public string leiji;
        public string address;
        public SensorInfo shunshiSensor;
        public SensorInfo leijiSensor;
        public string dailyFlow;
    }

    /// <summary>
    /// Single-reading station: yw with its matching ywSensor.
    /// </summary>
    public class YeWeiMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public string yw;
        public string address;
        public SensorInfo ywSensor;
    }

    /// <summary>
    /// Sensor metadata attached to station readings. delay is set false explicitly, which matches
    /// the bool default.
    /// </summary>
    public class SensorInfo
    {
        public string stationName;
        public string sensorID;
        public string sensorName;
        public string style;
        public string format;
        public string unit;
        public bool delay = false;
    }


    /// <summary>
    /// 采样点
    /// </summary>
    public class CaiYangDianItem
    {
        public string code;
        public string name;
        public string x;
        public string y;
        public string area; //类型 1源水，2出厂水，3管网水
        public string address;
        public string assessResult;
    }


    /// <summary>
    /// 关网水采样表
    /// </summary>
    public class GuanWangShuiCaiYangItem
    {
        /// <summary>
        /// 检测编号
        /// </summary>
        public string jianCeBianHao;
        /// <summary>
        /// 委托单编号
        /// </summary>
        public string weiTuoDanBianHao;
        /// <summary>
        /// 样品编号
        /// </summary>
        public string yangPingBianHao;
        /// <summary>
        /// 项目编号
        /// </summary>
        public string xiangMuBianHao;
        /// <summary>
        /// 检测项目
        /// </summary>
        public string jianCeXiangMu;
        /// <summary>
        /// 单位
        /// </summary>
        public string danWei;

        /// <summary>
        /// 标准值
        /// </summary>
        public string biaoZhunZhi;

        /// <summary>
        /// 检测原始结果
        /// </summary>
        public string jianCeYuanShiJieGuo;

        /// <summary>
        /// 最后结果
        /// </summary>
        public string zuiHouJieGuo;

        /// <summary>
        /// 判定结果
        /// </summary>
        public string panDingJieGuo;

        /// <summary>
        /// 验证/测试开始日期
        /// </summary>
        public string chouYangRiQi;
    }

    /// <summary>
    /// Result wrapper holding a success flag, a message, and rows as string-keyed dictionaries, so
    /// any column set fits. list starts empty from the constructor.
    /// </summary>
    public class GuanWangShuiCaiYangAllResult
    {
        public Boolean success;
        public string message;
        public List<Dictionary<string, string>> list;
        public GuanWangShuiCaiYangAllResult()
        {
            this.list = new List<Dictionary<string, string>>();
        }
    }


    /// <summary>
    /// 源水采样表
    /// </summary>
    public class YuanShuiCaiYangItem
    {
        /// <summary>
        /// 检测编号
        /// </summary>
        public string jianCeBianHao;
        /// <summary>
        /// 委托单编号
        /// </summary>
        public string weiTuoDanBianHao;
        /// <summary>
        /// 样品编号
        /// </summary>
        public string yangPingBianHao;
        /// <summary>
        /// 项目编号
        /// </summary>
        public string xiangMuBianHao;
        /// <summary>
        /// 检测项目
        /// </summary>
        public string jianCeXiangMu;
        /// <summary>
        /// 单位
        /// </summary>
        public string danWei;

        /// <summary>
        /// 标准值
        /// </summary>
        public string biaoZhunZhi;

        /// <summary>
        /// 检测原始结果
        /// </summary>
        public string jianCeYuanShiJieGuo;

        /// <summary>
        /// 最后结果
        /// </summary>
        public string zuiHouJieGuo;

        /// <summary>
        /// 判定结果
        /// </summary>
        public string panDingJieGuo;

        /// <summary>
        /// 验证/测试开始日期
        /// </summary>
        public string chouYangRiQi;
    }


    /// <summary>
    /// Same shape and empty-list start as GuanWangShuiCaiYangAllResult.
    /// </summary>
    public class YuanShuiCaiYangAllResult
    {
        public Boolean success;
        public string message;
        public List<Dictionary<string, string>> list;
        public YuanShuiCaiYangAllResult()
        {
            this.list = new List<Dictionary<string, string>>();
        }
    }


    /// <summary>
    /// 出厂水采样表
    /// </summary>
    public class ChuChangShuiCaiYangItem
    {
        /// <summary>
        /// 检测编号
        /// </summary>
        public string jianCeBianHao;
        /// <summary>
        /// 委托单编号
        /// </summary>
        public string weiTuoDanBianHao;
        /// <summary>
        /// 样品编号
        /// </summary>
        public string yangPingBianHao;
        /// <summary>
        /// 项目编号
        /// </summary>
        public string xiangMuBianHao;
        /// <summary>
        /// 检测项目
        /// </summary>
        public string jianCeXiangMu;
        /// <summary>
        /// 单位
        /// </summary>
        public string danWei;

        /// <summary>
        /// 标准值
        /// </summary>
        public string biaoZhunZhi;

        /// <summary>
        /// 检测原始结果
        /// </summary>
        public string jianCeYuanShiJieGuo;

        /// <summary>
        /// 最后结果
        /// </summary>
        public string zuiHouJieGuo;

        /// <summary>
        /// 判定结果
        /// </summary>
        public string panDingJieGuo;

        /// <summary>
        /// 验证/测试开始日期
        /// </summary>
        public string chouYangRiQi;
    }


    /// <summary>
    /// Same shape and empty-list start as GuanWangShuiCaiYangAllResult.
    /// </summary>
    public class ChuChangShuiCaiYangAllResult
    {
        public Boolean success;
        public string message;
        public List<Dictionary<string, string>> list;
        public ChuChangShuiCaiYangAllResult()
        {
            this.list = new List<Dictionary<string, string>>();
        }
    }

    /// <summary>
    /// Point with coordinates and a yali value, all held as strings.
    /// </summary>
    public class IsolatePressureItem
    {
        public string x;
        public string y;
        public string yali;
    }
}
