/*
 * Defines the SCADA result shapes: classification lists for trees, real-time sensors with an alarm
 * block, historical series with ranges and summary values, stations that extend Station from
 * CityServer.DataTypes, and analysis records that hold today's figures beside a past day's. The
 * constructors only allocate lists and AlarmItem objects, so a fresh result has empty collections
 * and a non-null alarm. Every statistic is stored as assigned, and none is computed here. Stations
 * nest sensors, and analysis stations nest per-sensor statistics.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// 返回结果分类
    /// </summary>
    public class TreeClass  //使用
    {
        /// <summary>
        /// Each node is flat: the hierarchy exists only through parentID matching another node's
        /// id, both strings, so a tree is built by grouping nodes on parentID.
        /// </summary>
        public TreeClass() { }
        //分类ID
        public string id { get; set; }
        //分类名称
        public string name { get; set; }
        //父Id
        public string parentID { get; set; }
    }

    public class TreeClassResult
    {
        /// <summary>
        /// Allocates all six category lists so each is empty rather than null; errMsg and
        /// statusCode stay null until set.
        /// </summary>
        public TreeClassResult()
        {
            division = new List<TreeClass>();
            stationType = new List<TreeClass>();
            dept = new List<TreeClass>();
            attention = new List<TreeClass>();
            sensorType = new List<TreeClass>();
            dataKind = new List<TreeClass>();
        }
        //返回错误信息
        public string errMsg { get; set; }
        //业务处理结果代码
        public string statusCode { get; set; }
        //区域分类
        public List<TreeClass> division { get; set; }
        //站点类型
        public List<TreeClass> stationType { get; set; }
        //部门类型
        public List<TreeClass> dept { get; set; }
        //关注类型
        public List<TreeClass> attention { get; set; }
        //传感器类型
        public List<TreeClass> sensorType { get; set; }
        //数据种类
        public List<TreeClass> dataKind { get; set; }
    }

    /// <summary>
    /// 传感器数据信息
    /// </summary>
    public class ScadaSensor
    {
        /// <summary>
        /// Allocates alarm so its members can be read at once; they start at 0 for the numbers and
        /// null for the strings.
        /// </summary>
        public ScadaSensor() {
            alarm = new AlarmItem();
        }
        public string stationID { get; set; }
        public string stationName { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public string sensorShortName { get; set; }
        /// <summary>
        /// lastValue is a double and lastTime is text; formatValue below is a separate string that
        /// nothing here keeps in step with lastValue.
        /// </summary>
        public double lastValue { get; set; }
        public string lastTime { get; set; }
        public AlarmItem alarm { get; set; }
        public string unit { get; set; }
        public string sensorTypeID { get; set; }
        public string sensorTypeName { get; set; }
        public string dataKindID { get; set; }
        public string dataKindName { get; set; }
        /// <summary>
        /// 数据种类代码
        /// </summary>
        public string dataKindCode { get; set; }
        public string formatValue { get; set; }
    }

    //历史传感器
    public class HisSensorItem  //使用
    {
        /// <summary>
        /// Holds one sample as a double and its time as text; no time format is enforced.
        /// </summary>
        public double PV { get; set; }
        public string PT { get; set; }
    }
    //历史数据
    public class HisSensor  //使用
    {
        /// <summary>
        /// Allocates the sample list; the summary fields start at 0 and null.
        /// </summary>
        public HisSensor() {
            sensorValue = new List<HisSensorItem>();
        }
        public string sensorID { get; set; }
        //此数据主要用于 一些类型的传感器数据展示 目前 流量传感器使用
        //需要的是最大值 最小值 平均值。
        public double maxValue { get; set; }
        public string maxValueTime { get; set; }
        public double minValue { get; set; }
        public string minValueTime { get; set; }
        /// <summary>
        /// rows is stored separately from sensorValue.Count, so the two can differ unless whoever
        /// fills the object sets both.
        /// </summary>
        public int rows { get; set; }
        /// <summary>
        /// avegValue, like maxValue and minValue, is stored as given rather than computed from
        /// sensorValue; with no samples all three stay 0.
        /// </summary>
        public double avegValue { get; set; }
        public List<HisSensorItem> sensorValue { get; set; }
    }

    /// <summary>
    /// Holds one time point with its upper and lower bound, both doubles.
    /// </summary>
    public class HisSensorRange  //使用
    {
        public string PT { get; set; }
        public double Max { get; set; }
        public double Min { get; set; }
    }

    public class HisSensorValue  //使用
    {
        /// <summary>
        /// Allocates both the sample list and the range list.
        /// </summary>
        public HisSensorValue() {
            sensorValue = new List<HisSensorItem>();
            sensorValRange = new List<HisSensorRange>();
        }
        public string sensorID { get; set; }
        public List<HisSensorItem> sensorValue { get; set; }
        public List<HisSensorRange> sensorValRange { get; set; }
    }

    public class HisRecordSensor  //使用
    {
        public HisRecordSensor() {
            sensorValue = new List<HisSensorItem>();
        }
        public string sensorID { get; set; }
        /// <summary>
        /// dt is a DateTime struct, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime dt { get; set; }
        public List<HisSensorItem> sensorValue { get; set; }
    }

    /// <summary>
    /// The base ScadaSensor constructor runs first and allocates alarm, then this constructor
    /// creates the sample.
    /// </summary>
    public class ScadaHisSensor : ScadaSensor
    {
        public ScadaHisSensor() {
            hisSensorItem = new HisSensorItem();
        }
        /// <summary>
        /// With no access modifier this property is private, so only code inside ScadaHisSensor can
        /// read the sample it holds.
        /// </summary>
        HisSensorItem hisSensorItem { get; set; }
    }

    /// <summary>
    /// Adds a division name, SN and a sensor list to the members inherited from Station.
    /// </summary>
    public class ScadaStation : Station
    {
        public ScadaStation() 
        {
            // Allocates the sensor list so sensors can be added to a new station directly.
            this.sensorItems = new List<ScadaSensor>();
        }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string divisionName { get; set; }
        /// <summary>
        /// 水漏计测量站点SN码｛如果该站点无测点SN为空（“”）｝
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 站点下的传感器信息
        /// </summary>
        public List<ScadaSensor> sensorItems { get; set; }
    }

    /// <summary>
    /// Has the same shape as ScadaStation but holds ScadaHisSensor items; the two are separate
    /// types, so neither can be assigned to the other.
    /// </summary>
    public class ScadaHisStation : Station
    {
        public ScadaHisStation() {
            sensorItems = new List<ScadaHisSensor>();
        }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string divisionName { get; set; }
        public string SN { get; set; }
        public List<ScadaHisSensor> sensorItems { get; set; }
    }

    public class AlarmItem //使用
    {
        public string alarmID { get; set; }
        public string alarmType { get; set; }
        public string alarmText { get; set; }
        /// <summary>
        /// minValue and maxValue are doubles defaulting to 0, so an alarm that is never filled
        /// reads as a range from 0 to 0.
        /// </summary>
        public double minValue { get; set; }
        public double maxValue { get; set; }
    }

    public class ScadaStationAnalysis
    {
        /// <summary>
        /// Allocates the per-sensor list; the station fields stay null until set.
        /// </summary>
        public ScadaStationAnalysis()
        {
            sensorAnalysis = new List<SensorAnalysis>();
        }
        /// <summary>
        /// 站点ID
        /// </summary>
        public string stationID { get; set; }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 站点类型
        /// </summary>
        public string stationTypeID { get; set; }
        /// <summary>
        /// 站点类型
        /// </summary>
        public string stationTypeName { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public string divisionID { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string divisionName { get; set; }
        /// <summary>
        /// 站点下的传感器
        /// </summary>
        public List<SensorAnalysis> sensorAnalysis { get; set; }
    }

    /// <summary>
    /// 传感器统计
    /// </summary>
    public class SensorAnalysis
    {
        /// <summary>
        /// Allocates alarm; the today and past-day statistics are stored as given. By the rule in
        /// their comments, a max of 0.45, min of 0.25 and average of 0.32 give an amplitude ratio
        /// of (0.45 - 0.25) / 0.32 = 0.625, and an average of 0 leaves the ratio undefined.
        /// </summary>
        public SensorAnalysis()
        {
            alarm = new AlarmItem();
        }
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string sensorID { get; set; }
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string sensorName { get; set; }
        /// <summary>
        /// 传感器简称
        /// </summary>
        public string sensorShortName { get; set; }
        /// <summary>
        /// 实时值
        /// </summary>
        public double lastValue { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastTime { get; set; }
        /// <summary>
        /// 传感器报警
        /// </summary>
        public AlarmItem alarm { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string sensorTypeName { get; set; }
        /// <summary>
        /// 数据种类
        /// </summary>
        public string dataKindName { get; set; }
        /// <summary>
        /// 本日传感器数值的最大值
        /// </summary>
        public double todayMaxValue { get; set; }
        /// <summary>
        /// 本日传感器数值最大值的时间
        /// </summary>
        public string todayMaxValueTime { get; set; }
        /// <summary>
        /// 本日传感器数值的最小值
        /// </summary>
        public double todayMinValue { get; set; }
        /// <summary>
        /// 本日传感器数值最小值的时间
        /// </summary>
        public string todayMinValueTime { get; set; }
        /// <summary>
        /// 本日实时数值的平均值
        /// </summary>
        public double todayAvegValue { get; set; }
        /// <summary>
        /// 本日实时数值的振幅比,最大值与最小值的差与平均值的比值
        /// </summary>
        public double todayAmpRatio { get; set; }
        /// <summary>
        /// 历史某日传感器数值的最大值
        /// </summary>
        public double preDayMaxValue { get; set; }
        /// <summary>
        /// 历史某日传感器数值最大值的时间
        /// </summary>
        public string preDayMaxValueTime { get; set; }
        /// <summary>
        /// 历史某日传感器数值的最小值
        /// </summary>
        public double preDayMinValue { get; set; }
        /// <summary>
        /// 历史某日传感器数值最小值的时间
        /// </summary>
        public string preDayMinValueTime { get; set; }
        /// <summary>
        /// 历史某日实时数值的平均值
        /// </summary>
        public double preDayAvegValue { get; set; }
        /// <summary>
        /// 历史某日实时数值的振幅比,最大值与最小值的差与平均值的比值
        /// </summary>
        public double preDayAmpRatio { get; set; }
    }

    /// <summary>
    /// Matches SensorAnalysis, plus the raw samples for both periods and the sums todayAllValue and
    /// preDayAllValue.
    /// </summary>
    public class HisRecSensorDetail 
    {
        public HisRecSensorDetail() {

            // Allocates alarm and both sample lists, so a fresh detail has a non-null alarm and
            // empty series; the sums start at 0.
            alarm = new AlarmItem();
            preDaySsensorValue = new List<HisSensorItem>();
            TodaySsensorValue = new List<HisSensorItem>();
        }
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string sensorID { get; set; }
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string sensorName { get; set; }
        /// <summary>
        /// 传感器简称
        /// </summary>
        public string sensorShortName { get; set; }
        /// <summary>
        /// 实时值
        /// </summary>
        public double lastValue { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastTime { get; set; }
        /// <summary>
        /// 传感器报警
        /// </summary>
        public AlarmItem alarm { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string sensorTypeName { get; set; }
        /// <summary>
        /// 数据种类
        /// </summary>
        public string dataKindName { get; set; }
        //查询某一时刻传感器 
        public List<HisSensorItem> preDaySsensorValue { get; set; }
        //查询某时段的传感器数据
        public List<HisSensorItem> TodaySsensorValue { get; set; }
        /// <summary>
        /// 本日传感器数值的最大值
        /// </summary>
        public double todayMaxValue { get; set; }
        /// <summary>
        /// 本日传感器数值最大值的时间
        /// </summary>
        public string todayMaxValueTime { get; set; }
        /// <summary>
        /// 本日传感器数值的最小值
        /// </summary>
        public double todayMinValue { get; set; }
        /// <summary>
        /// 本日传感器数值最小值的时间
        /// </summary>
        public string todayMinValueTime { get; set; }
        /// <summary>
        /// 本日实时数值的平均值
        /// </summary>
        public double todayAvegValue { get; set; }
        /// <summary>
        /// 本日实时数值的振幅比,最大值与最小值的差与平均值的比值
        /// </summary>
        public double todayAmpRatio { get; set; }
        /// <summary>
        /// 传感器所有值的总和
        /// </summary>
        public double todayAllValue { get; set; }
        /// <summary>
        /// 历史某日传感器数值的最大值
        /// </summary>
        public double preDayMaxValue { get; set; }
        /// <summary>
        /// 历史某日传感器数值最大值的时间
        /// </summary>
        public string preDayMaxValueTime { get; set; }
        /// <summary>
        /// 历史某日传感器数值的最小值
        /// </summary>
        public double preDayMinValue { get; set; }
        /// <summary>
        /// 历史某日传感器数值最小值的时间
        /// </summary>
        public string preDayMinValueTime { get; set; }
        /// <summary>
        /// 历史某日实时数值的平均值
        /// </summary>
        public double preDayAvegValue { get; set; }
        /// <summary>
        /// 历史某日实时数值的振幅比,最大值与最小值的差与平均值的比值
        /// </summary>
        public double preDayAmpRatio { get; set; }
        //查询所有数据的总和
        public double preDayAllValue { get; set; }
    }



    /// <summary>
    /// 站点统计数据
    /// </summary>
    public class HisRecStationDetatil 
    {
        /// <summary>
        /// Allocates the per-sensor list so sensor details can be appended to a new station record.
        /// </summary>
        public HisRecStationDetatil() {
            hisRecSensorDetail = new List<HisRecSensorDetail>();
        }
        /// <summary>
        /// 站点ID
        /// </summary>
        public string stationID { get; set; }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 站点类型ID
        /// </summary>
        public string stationTypeID { get; set; }
        /// <summary>
        /// 站点类型
        /// </summary>
        public string stationTypeName { get; set; }
        /// <summary>
        /// 所属区域ID
        /// </summary>
        public string divisionID { get; set; }
        /// <summary>
        /// 所属区域
        /// </summary>
        public string divisionName { get; set; }
        /// <summary>
        /// 站点下的传感器统计情况
        /// </summary>
        public List<HisRecSensorDetail> hisRecSensorDetail { get; set; }
    }
}
